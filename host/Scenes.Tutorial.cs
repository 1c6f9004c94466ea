using UnityEngine;

/// <summary>Levels 1-7: the lesson LevelTutorialN, which takes the cannon's finger events while it teaches, with
/// its talk bubble at two places and the UI hand; the tutorial level (-2): the tutorial panel's way to the menu.</summary>
public static partial class Scenes
{
    static void Tutorial(int level)
    {
        if (level == -2) Button(UiPanel + "TutorialPanel/MenuButton", Obj(Ui.TrimEnd('/')), "InGameUI", "OnMenuButton");
        if (level < 1 || level > 7) return;
        Obj("uiHand");
        Obj("Talking/Label", "UILabel");
        Obj("firstPlace").transform.position = new Vector3(0, 150, 0);
        Obj("secondPlace").transform.position = new Vector3(0, -120, 0);
        string t = "LevelTutorial" + level;
        Set(Obj(t, t, "FingerUpDetector", "FingerDownDetector"), t, "takeShootPoint", true);
    }
}
