/*
 * Builds the level scenes as object trees. Level makes the camera, the in-game UI, the mission
 * configuration and the end-of-level panels, then the background, the monster managers and the
 * cannon, and last the tutorial and boss parts. Objects are made at paths under the UI constants,
 * and their inspector fields are filled through Set, which does nothing unless the object already
 * carries the named component. LevelConfig matches patterns against the stage's description text
 * and turns each match into a mission with its targets. LevelCommonObj and LevelGoldShop build
 * prefabs instead of scene objects, creating their children with Part.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>The level scenes, named by the level number ("1".."16", bosses "10001"/"10002", endless "-1",
/// tutorial "-2"): the chain, the cannon and the in-game UI; LevelConfig's missions are read from the stage's
/// description.</summary>
public static partial class Scenes
{
    /// <summary>
    /// Every in-game UI path starts from these; UiPanel expands to "UI Root (2D)/InGameUI/Panel/".
    /// </summary>
    const string Ui = "UI Root (2D)/InGameUI/", UiPanel = Ui + "Panel/";

    static void Level(int level)
    {
        Obj("Main Camera", "Camera");
        InGameUi();
        LevelConfig(level);
        // End runs after LevelConfig because it writes NeedTiming and LimitTimeConfig into the
        // LevelConfig component, and Set skips an object that doesn't carry that component yet.
        End(level);
        var bg = Obj("Background", "BackgroundHeightAdaption", "BackgroundMoveControl");
        Set(bg, "BackgroundHeightAdaption", "camera", Obj("Main Camera"));
        // A single monster prefab is shared by MonsterCreator, MonsterListMgr and ShootPoint.
        var monster = Resources.Load("Prefabs/Monster");
        // MonsterCreator reads the waves in Start before MonsterListMgr and VictoryController use them.
        Set(Obj("MonsterCreator", "MonsterCreator"), "MonsterCreator", "monsterPrefab", monster);
        Set(Obj("MonsterListMgr", "MonsterListMgr", "BirdAjuster"), "MonsterListMgr", "monsterPrefab", monster);
        Obj("VictoryController", "VictoryController");
        Obj("WallMgr", "WallMgr");
        // The cannon at the bottom: tapped by name "cannon" to swap the balls; the loaded ball sits at its muzzle.
        var shoot = Obj("ShootPoint", "ShootPoint", "FingerUpDetector", "FingerDownDetector");
        // The cannon sits 300 units below the origin. Its fire point is 70 units above the cannon,
        // and the next ball sits 70 right and 40 down from ShootPoint.
        shoot.transform.position = new Vector3(0, -300, 0);
        Obj("ShootPoint/cannon", "tk2dSpriteAnimator", "BoxCollider");
        Obj("ShootPoint/cannon/firePoint").transform.localPosition = new Vector3(0, 70, 0);
        Obj("ShootPoint/nextPoint").transform.localPosition = new Vector3(70, -40, 0);
        Set(shoot, "ShootPoint", "monsterPrefab", monster);
        Set(shoot, "ShootPoint", "bulletPerfab", Resources.Load("Prefabs/FireBullet"));
        // TutorialMgr exists only in level -2, but Tutorial and Boss run for every level. Boss
        // sets bossPos each time and adds the endless parts only for -1.
        if (level == -2) Obj("TutorialMgr", "TutorialMgr");
        Tutorial(level);
        Boss(level);
    }

    /// <summary>The level's missions, star scores, boss and second path as its stage describes them.</summary>
    static void LevelConfig(int level)
    {
        var cfg = Obj("LevelConfig", "LevelConfig");
        // The first argument groups levels. Anything above 10000 uses 10000, any negative level
        // uses -1, and the rest fall into groups of eight, so levels 9 and 16 are both in group 2.
        string text = ResourcesMgr.Instance.GetStage(level > 10000 ? 10000 : level < 0 ? -1 : (level - 1) / 8 + 1, level).Description;
        var missions = new List<MISSIONTYPE>();
        // The number captured by this pattern becomes the score target.
        var m = Regex.Match(text, @"积分达到(\d+)");
        if (m.Success)
        {
            int score = int.Parse(m.Groups[1].Value);
            missions.Add(MISSIONTYPE.SCOREGET);
            Set(cfg, "LevelConfig", "ScoreDist", score);
            // Star thresholds are one, two and three times the target: 1500 gives 1500, 3000 and
            // 4500.
            Set(cfg, "LevelConfig", "StarConditionScores", new[] { score, score * 2, score * 3 });
        }
        // This pattern captures two numbers: the first goes to ComboCountDist, the second to
        // ComboDist.
        if ((m = Regex.Match(text, @"完成(\d+)次(\d+)连消")).Success)
        {
            missions.Add(MISSIONTYPE.COMBO);
            Set(cfg, "LevelConfig", "ComboCountDist", int.Parse(m.Groups[1].Value));
            Set(cfg, "LevelConfig", "ComboDist", int.Parse(m.Groups[2].Value));
        }
        if ((m = Regex.Match(text, @"消除(\d+)个(.)色")).Success)
        {
            missions.Add(MISSIONTYPE.NORMALCLEAR);
            Set(cfg, "LevelConfig", "NormalCountDist", int.Parse(m.Groups[1].Value));
            // The kind is the captured character's position in the six-character string plus one,
            // so that string's first character gives BIRDKIND 1. A character not in the string
            // gives IndexOf -1 and kind 0.
            Set(cfg, "LevelConfig", "normalKindDist", (BIRDKIND)("黄绿蓝红紫橙".IndexOf(m.Groups[2].Value) + 1));
        }
        // A fixed phrase adds the shield-clearing mission; no number is read for it.
        if (text.Contains("冰块"))
        {
            missions.Add(MISSIONTYPE.BUFFCLEAR);
            Set(cfg, "LevelConfig", "buffClearDist", SpecialState.SHEILD);
        }
        // The match is case-sensitive, so "boss" in lower case adds no mission.
        if (text.Contains("Boss"))
        {
            missions.Add(MISSIONTYPE.BOSSKILLER);
            Set(cfg, "LevelConfig", "HasBoss", true);
        }
        // Missions follow the fixed order of these checks, not their order in the text.
        Set(cfg, "LevelConfig", "MIssions", missions.ToArray());
        // A second path exists when its file does, and the file name appends the level number:
        // level 5 looks for GamePath/path25.txt.
        Set(cfg, "LevelConfig", "IsDoublePath", File.Exists(Path.Combine(Resources.Root, "GamePath", "path2" + level + ".txt")));
    }

    static void InGameUi()
    {
        var ui = Obj(Ui.TrimEnd('/'), "InGameUI");
        Obj(UiPanel + "Dialog", "Dialog").SetActive(false);
        Obj(UiPanel + "Load", "Load").SetActive(false);
        Obj(UiPanel + "ShieldButton", "ShieldButton", "BoxCollider").SetActive(false);
        // End-of-level panels and hints: shown by the game when their time comes.
        foreach (var p in new[] { "LostPanel", "ReLifePanel", "OverFriendPanel", "LevelUpPanel", "TutorialPanel", "BallShower", "HandMover" })
            Obj(UiPanel + p, p).SetActive(false);
        Obj(UiPanel + "TalkingPanel", "TalkingPanel");
        Obj(UiPanel + "GameOverReminder", "GameOverReminder");
        Obj(UiPanel + "BossReminder", "BossReminder");
        var reminder = Obj(UiPanel + "SpecialReminder", "SpecialReminder");
        Obj(UiPanel + "SpecialReminder/text", "UILabel");
        Set(reminder, "SpecialReminder", "mSprs", Enumerable.Range(0, 3).Select(i => Obj(UiPanel + "SpecialReminder/mSpr" + i, "UISprite")).ToArray());

        // Top: score bar with its three stars, missions, pause; bottom: the cannon skill and the item skills.
        var bar = Obj(UiPanel + "ScoreBar", "ProgStarShower");
        Set(bar, "ProgStarShower", "stars", Enumerable.Range(1, 3).Select(i => Obj(UiPanel + "ScoreBar/Star" + i, "UISprite")).ToArray());
        Set(ui, "InGameUI", "missionShowers", Enumerable.Range(1, 3).Select(i => Obj(UiPanel + "Mission" + i, "MissionShower")).ToArray());
        var pause = Obj(UiPanel + "PauseButton", "UIButton", "BoxCollider");
        // Local positions put the pause button at the panel's top right and the skill shower at
        // its bottom left.
        pause.transform.localPosition = new Vector3(250, 520, 0);
        Click(pause, ui, "InGameUI", "OnPauseButton");
        Set(ui, "InGameUI", "pauseBtnObj", pause);
        var tween = (TweenPosition)Obj(UiPanel + "PausePanel", "TweenPosition").GetComponent(typeof(TweenPosition));
        tween.enabled = false;
        tween.duration = 0.3f;
        // The tween is disabled and parked at its from point, 1500 units above the panel's origin,
        // until it is enabled.
        tween.transform.localPosition = tween.from = new Vector3(0, 1500, 0);
        Set(ui, "InGameUI", "pauseTween", tween.gameObject);
        Button(UiPanel + "PausePanel/ContinueButton", ui, "InGameUI", "OnContinue");
        Button(UiPanel + "PausePanel/RestartButton", ui, "InGameUI", "OnRestartLevelButton");
        Button(UiPanel + "PausePanel/MenuButton", ui, "InGameUI", "OnMenuButton");

        var skill = Obj(UiPanel + "SkillShower", "SkillShower", "UIButton", "BoxCollider");
        skill.transform.localPosition = new Vector3(-250, -500, 0);
        Click(skill, ui, "InGameUI", "OnSkillButton");
        Set(skill, "SkillShower", "stars", Enumerable.Range(1, 3).Select(i => Obj(UiPanel + "SkillShower/Star" + i, "UISprite")).ToArray());
        Set(ui, "InGameUI", "skillButton", Enumerable.Range(1, 4).Select(i =>
        {
            string s = UiPanel + "Skill" + i;
            var b = Obj(s, "InGameSkill");
            // Four item skills along the bottom: x = -120 + 90i gives -30, 60, 150 and 240.
            b.transform.localPosition = new Vector3(-120 + 90 * i, -500, 0);
            Obj(s + "/skillCd", "SkillCd");
            Obj(s + "/skillCd/sprite", "UISprite").GetComponent<UISprite>().spriteName = "cd";
            // Each inner buttonObj calls UseSkill on its own InGameSkill, not on InGameUI.
            Button(s + "/buttonObj", b, "InGameSkill", "UseSkill");
            return b;
        }).ToArray());
    }

    /// <summary>The shared level managers that LevelConfig instantiates, with the effects' prefabs.</summary>
    static GameObject LevelCommonObj()
    {
        var p = GameObject.Prefab("LevelCommonObj");
        // The managers are added to the prefab by type name through TypeOf, so a name that doesn't
        // resolve to a type fails here, when the prefab is built.
        foreach (var c in new[] { "GameStateController", "ScoreMgr", "ExplosionMgr", "BossMgr", "SkillBonusMgr" }) p.AddComponent(TypeOf(c));
        Set(p, "ExplosionMgr", "timeAddPre", Resources.Load("Prefabs/TimeAddBonus"));
        Set(p, "ExplosionMgr", "goldPre", Resources.Load("Prefabs/MakeGold"));
        var ice = Part(p, "iceObj", "UISprite");
        ice.GetComponent<UISprite>().spriteName = "ice";
        ice.SetActive(false);
        return p;
    }

    /// <summary>The in-level gold shop: the gift teaser, then the gold packs of a row template.</summary>
    static GameObject LevelGoldShop()
    {
        var p = GameObject.Prefab("GoldShop");
        p.AddComponent(TypeOf("GoldShop"));
        Part(p, "Grid", "UIGrid");
        foreach (var s in new[] { "Gold", "PriceSprite", "Tag" }) Part(p, "Grid/GoldShopItem/" + s, "UISprite");
        foreach (var s in new[] { "Name", "PriceLabel" }) Part(p, "Grid/GoldShopItem/" + s, "UILabel");
        Part(p, "Grid/GoldShopItem/Button", "UIButton", "BoxCollider");
        // The row template is finished and deactivated last. Its children already exist from the
        // calls above, because Part creates missing parents on the way.
        Part(p, "Grid/GoldShopItem", "GoldShopItem").SetActive(false);
        Click(Part(p, "Gift/Button", "UIButton", "BoxCollider"), p, "GoldShop", "BuyGift");
        Click(Part(p, "Close", "UIButton", "BoxCollider"), p, "GoldShop", "Close");
        return p;
    }

    /// <summary>The part of a prefab at that path (made where missing), carrying the named components.</summary>
    static GameObject Part(GameObject prefab, string path, params string[] components)
    {
        Transform t = prefab.transform;
        // Each segment is looked up among the current node's children and created if absent, so
        // "Grid/GoldShopItem/Gold" also makes Grid and GoldShopItem.
        foreach (var name in path.Split('/'))
        {
            var c = t.Find(name);
            // SetParent with false keeps the new child's local values rather than its world
            // position.
            if (c == null) (c = new GameObject(name).transform).SetParent(t, false);
            t = c;
        }
        // Components are added only when missing, so naming the same part twice never duplicates
        // one.
        foreach (var c in components) if (t.GetComponent(TypeOf(c)) == null) t.gameObject.AddComponent(TypeOf(c));
        return t.gameObject;
    }
}
