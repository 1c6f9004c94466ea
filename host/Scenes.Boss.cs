using System.Linq;
using UnityEngine;

/// <summary>Level scene parts for bosses and endless mode: where the boss stands, and in endless ("-1") the path
/// changer, the ring's ball queue and the friend box.</summary>
public static partial class Scenes
{
    static void Boss(int level)
    {
        // Between the rows of the chain, so that bombs cleared nearby reach the boss.
        Obj("LevelConfig/bossPos").transform.position = new Vector3(0, 290, 0);
        if (level != -1) return;
        Obj("PathChanger", "PathChanger");
        var shower = Obj(UiPanel + "BallShower");
        Set(shower, "BallShower", "balls", Enumerable.Range(1, 5).Select(i => Obj(UiPanel + "BallShower/Ball" + i, "UISprite")).ToArray());
        Obj(UiPanel + "BallShower/ring", "UISprite");
        Obj(UiPanel + "overFriendObj/friendText", "UILabel");
        Obj(UiPanel + "overFriendObj/friendNameText", "UILabel");
        Obj(UiPanel + "overFriendObj/headImgTexture", "UITexture");
    }
}
