using System.Linq;
using UnityEngine;

/// <summary>The end of a level: the result panel (win view with stars, gold and the exp bar; lost view with the
/// missions), the revive prompt, the level-up rewards, the friend passed and the time limit.</summary>
public static partial class Scenes
{
    static void End(int level)
    {
        var ui = Obj(Ui.TrimEnd('/'));
        // A stage with a time limit (TIMELIMIT, seconds) is a timed level.
        var limit = ResourcesMgr.Instance.GetStage(level > 10000 ? 10000 : level < 0 ? -1 : (level - 1) / 8 + 1, level)?.GetVictoryConditionList().Find(c => c.VictoryConditionId == (int)CONDITIONKIND.TIMELIMIT);
        if (limit != null)
        {
            Set(Obj("LevelConfig"), "LevelConfig", "NeedTiming", true);
            Set(Obj("LevelConfig"), "LevelConfig", "LimitTimeConfig", limit.Value1);
        }
        string l = UiPanel + "LostPanel/", w = l + "winPanel/", s = l + "lostPanel/myLostShower/";
        Obj(w + "levelProg", "UISlider");
        foreach (var n in new[] { "nowScoreLabel", "nowScoreLabel2", "maxScoreLabel", "levelLabel", "addExpLabel", "goldLabel", "goldAdd", "scoreAdd", "liveLabel" }) Obj(w + n, "UILabel");
        foreach (var n in new[] { "histroyHighestSprite", "weekHighestSprite" }) Obj(w + n, "UISprite", "Animation").SetActive(false);
        var stars = Obj(w + "starUI", "StarShower");
        Set(stars, "StarShower", "IsUI", true);
        Set(stars, "StarShower", "starsUI", Enumerable.Range(1, 3).Select(i =>
        {
            var star = Obj(w + "starUI/Star" + i, "UISprite", "Animation");
            star.GetComponent<UISprite>().spriteName = "star";
            return star;
        }).ToArray());
        Obj(w + "starUI/live", "UISprite").SetActive(false);
        Obj(s + "scoreLabel", "UILabel");
        Set(Obj(s.TrimEnd('/'), "LostShower"), "LostShower", "xSprs", Enumerable.Range(0, 2).Select(i => Obj(s + "x" + i, "UISprite")).ToArray());
        Set(Obj(s.TrimEnd('/')), "LostShower", "myShowers", Enumerable.Range(0, 2).Select(i => Obj(s + "Mission" + i, "MissionShower")).ToArray());
        // One button continues after a win (the next level's panel on the map) and retries after a loss.
        Button(l + "ContinueButton", ui, "InGameUI", "ContinueStage");
        Obj(l + "ContinueButton/lostLabel", "UILabel");
        Button(l + "OverButton", ui, "InGameUI", "OnOverButton");
        // Play again: back to the level's prepare panel on the map, or to the endless screen.
        Button(l + "RestartButton", ui, "InGameUI", "OnRestartButton");
        Button(UiPanel + "LevelUpPanel/OkButton", ui, "InGameUI", "DisLevelUpPanel");
        var friend = Obj(UiPanel + "OverFriendPanel");
        // The cards move by Translate, in world units: NGUI's root scale (2/640) sets their pace.
        friend.transform.localScale = Vector3.one / 320;
        Button(UiPanel + "OverFriendPanel/MenuButton", friend, "OverFriendPanel", "OnMenuButton");
        foreach (var p in new[] { "ownPlayer", "otherPlayer" }) Obj(UiPanel + "OverFriendPanel/" + p, "OverPlayer");
        var relife = Obj(UiPanel + "ReLifePanel");
        Button(UiPanel + "ReLifePanel/ReLifeButton", relife, "ReLifePanel", "OnReLife");
        Obj(UiPanel + "ReLifePanel/ReLifeButton/btnLabel", "UILabel");
        Button(UiPanel + "ReLifePanel/CloseButton", relife, "ReLifePanel", "OnBack");
    }
}
