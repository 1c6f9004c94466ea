/*
 * Builds the main scene. MainMap makes the top bars, dialogs, the prepare and life-buying panels
 * and the level map; MainShops adds the shops; then the endless screen's buttons are wired. Clicks
 * are attached with Click, which adds an EventDelegate to the UIButton's onClick. Fields are
 * filled with Set, which turns GameObjects into the component type each field expects. Dialogs and
 * panels get their fields and clicks before they are deactivated. The MainSceneScript module list
 * is filled last, because Carrying can only find objects already built.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>The main scene: the level map and prepare panel (MainMap), the menu modules, shops and gift
/// dialogs (MainShops, in Scenes.Shops.cs).</summary>
public static partial class Scenes
{
    static void MainScene()
    {
        Obj("UIRoot/Camera", "Camera");
        MainMap();
        MainShops();
        // The endless mode's screen (PreparedModule): opened by a menu button, its start plays level -1.
        var endless = Obj(Panel + "PreparedModule", "PreparedModuleScript");
        Button(Panel + "BRAnchor/EndlessButton", endless, "PreparedModuleScript", "OnOpenButton");
        Button(Panel + "PreparedModule/StartButton", endless, "PreparedModuleScript", "OnStart");
        Button(Panel + "PreparedModule/BackButton", endless, "PreparedModuleScript", "OnBack");
        // MainSceneScript's modules in Module order: the object carrying the module's class (Module or Module+"Script").
        Set(Obj("UIRoot/Camera/Panel"), "MainSceneScript", "modules", Enum.GetNames(typeof(Module)).Select(m => Carrying(m) ?? Carrying(m + "Script")).ToArray());
    }

    /// <summary>
    /// Map is the parent path of every level button, chapter and the boss path on the level map.
    /// </summary>
    const string Panel = "UIRoot/Camera/Panel/", Map = "UIRoot/LevelChooseMap/LevelChooseController/Buttons/";

    static void MainMap()
    {
        var panel = Obj("UIRoot/Camera/Panel", "MainSceneScript", "LocalButtonMgr");
        var dialog = Obj(Panel + "CenterAnchor/Dialog", "Dialog");
        Click(Obj(Panel + "CenterAnchor/Dialog/OKButton", "UIButton"), dialog, "Dialog", "OnOK");
        Click(Obj(Panel + "CenterAnchor/Dialog/CancelButton", "UIButton"), dialog, "Dialog", "OnCancel");
        // The dialog is hidden only after its buttons are wired; MainSceneScript reaches it
        // through its dialog field.
        dialog.SetActive(false);
        Obj(Panel + "CenterAnchor/Load", "Load").SetActive(false);
        Set(panel, "MainSceneScript", "dialog", dialog);
        Obj("AndroidMMReceiver", "AndroidPurchaseController", "AndroidMMReceiver");

        // Top bars: lives, gold, diamonds; the star counter of the map.
        var lives = Obj(Panel + "TLAnchor/LiveInfos", "LiveInfosScript");
        // Five life sprites, Live1 to Live5.
        Set(lives, "LiveInfosScript", "lives", Enumerable.Range(1, 5).Select(i => Obj(Panel + "TLAnchor/LiveInfos/Live" + i, "UISprite")).ToArray());
        Obj(Panel + "TRAnchor/GoldInfos", "GoldInfosScript");
        Obj(Panel + "TRAnchor/DiamondInfos", "DiamondInfosScript");
        Obj(Panel + "LevelChooseModule", "LevelChooseModule");
        Obj(Panel + "LevelChooseModule/ChapterStar", "ChapterStar");
        // Found by LocalButtonMgr and LevelChooseController; their dialogs and buttons are the shops' (MainShops).
        Obj(Panel + "TRAnchor/LuckyGiftButton");
        Obj(Panel + "TRAnchor/StarGiftButton");
        Obj(Panel + "BRAnchor/RoleShopButton/Background", "UISprite");
        // Each shop dialog carries a component of its own name and starts hidden.
        foreach (var d in new[] { "BuyGiftDialog", "StarGiftDialog", "GoldShop" }) Obj(Panel + "CenterAnchor/Shop/" + d, d).SetActive(false);
        Obj(Panel + "BLAnchor/Setting/SettingPanel").SetActive(false);
        Obj(Panel + "CenterAnchor/Setting/SettingHelp").SetActive(false);

        var bonus = Obj(Panel + "CenterAnchor/BonusDialog", "BonusDialog");
        Click(Obj(Panel + "CenterAnchor/BonusDialog/CloseButton", "UIButton"), bonus, "BonusDialog", "Close");
        bonus.SetActive(false);
        var more = Obj(Panel + "CenterAnchor/MoreStarDialog", "MoreStarDialog");
        Click(Obj(Panel + "CenterAnchor/MoreStarDialog/CloseButton", "UIButton"), more, "MoreStarDialog", "Close");
        more.SetActive(false);

        // The prepare panel: body with tasks and three skill items, start and back; the help list of the skills.
        string pp = Panel + "CenterAnchor/PreparePanel/";
        var prepare = Obj(pp.TrimEnd('/'), "PreparePanel");
        Set(prepare, "PreparePanel", "stars", Enumerable.Range(1, 3).Select(i => Obj(pp + "Body/Star" + i, "UISprite")).ToArray());
        // Three skill items, each with an inner button that calls buyButton on its own
        // SkillButton.
        Set(prepare, "PreparePanel", "skillButton", Enumerable.Range(1, 3).Select(i =>
        {
            var skill = Obj(pp + "Body/Skill" + i, "SkillButton");
            Click(Obj(pp + "Body/Skill" + i + "/buttonObj", "UIButton"), skill, "SkillButton", "buyButton");
            return skill;
        }).ToArray());
        Obj(pp + "Body/Task/BG/Line");
        Obj(pp + "Body/Task/GoldTask/GoldLabel", "UILabel");
        Click(Obj(pp + "Body/PlayButton", "UIButton"), prepare, "PreparePanel", "OnStart");
        Click(Obj(pp + "Body/BackButton", "UIButton"), prepare, "PreparePanel", "OnBack");
        Click(Obj(pp + "Body/HelpButton", "UIButton"), prepare, "PreparePanel", "OpenSkillInfo");
        var help = Obj(pp + "helpObj");
        Click(Obj(pp + "helpObj/CloseButton", "UIButton"), prepare, "PreparePanel", "CloseSkillInfo");
        var infos = Obj(pp + "helpObj/SkillInfoMgr", "SkillInfoMgr");
        Set(infos, "SkillInfoMgr", "skillInfoPre", Obj(pp + "helpObj/SkillInfoMgr/grid/SkillInfos", "SkillInfos"));
        Set(infos, "SkillInfoMgr", "grid", Obj(pp + "helpObj/SkillInfoMgr/grid", "UIGrid"));
        // The help list is hidden after its close button and SkillInfoMgr fields are set.
        help.SetActive(false);
        Obj(pp + "live").SetActive(false);
        // Called before the panel first wakes.
        Set(prepare, "PreparePanel", "shieldPlayButton", Obj(pp + "Body/PlayButton/ShieldPlayButton", "ShieldPlayButton"));
        // The panel is deactivated only once every field and click on it has been set.
        prepare.SetActive(false);

        var buyLive = Obj(Panel + "CenterAnchor/BuyLiveDialog", "BuyLiveDialog");
        Click(Obj(Panel + "CenterAnchor/BuyLiveDialog/Body/Button", "UIButton"), buyLive, "BuyLiveDialog", "BuyLive");
        Obj(Panel + "CenterAnchor/BuyLiveDialog/Body/Button/PriceLabel", "UILabel");
        Click(Obj(Panel + "CenterAnchor/BuyLiveDialog/CloseButton", "UIButton"), buyLive, "BuyLiveDialog", "Close");
        buyLive.SetActive(false);

        // The map: 12 chapters of 8 level buttons, about 1000 units a chapter, each chapter's boss door above its levels.
        Obj("UIRoot/LevelChooseMap", "Camera");
        var map = Obj("UIRoot/LevelChooseMap/LevelChooseController", "LevelChooseController");
        Set(map, "LevelChooseController", "bgTransform", Obj("UIRoot/LevelChooseMap/Background", "BackgroundAdaptionScript"));
        Set(map, "LevelChooseController", "headSprite", Obj(Map + "UI/HeadSprite"));
        Obj(Map + "UI/HeadSprite/headSprite", "UISprite");
        // Level buttons zigzag: odd levels at x -120, even at 120, with y = 125i - 525. So level 1
        // sits at -400, level 8 at 475 and level 9 at 600.
        Set(map, "LevelChooseController", "buttons", Enumerable.Range(1, 96).Select(i =>
        {
            var b = Obj(Map + "LevelButton" + i, "LevelButton", "BoxCollider");
            b.tag = "LevelButtons";
            b.transform.localPosition = new Vector3(i % 2 == 0 ? 120 : -120, i * 125 - 525, 0);
            Set(b, "LevelButton", "myAnim", Obj(Map + "LevelButton" + i + "/AnimatedSprite", "tk2dSpriteAnimator"));
            Obj(Map + "LevelButton" + i + "/myStar", "StarShower");
            Obj(Map + "LevelButton" + i + "/Gold/Label", "tk2dTextMesh");
            // The number shown on each button is its level, 1 to 96.
            Obj(Map + "LevelButton" + i + "/textMesh", "tk2dTextMesh").GetComponent<tk2dTextMesh>().text = "" + i;
            return b;
        }).ToArray());
        var chapters = Enumerable.Range(1, 12).Select(i =>
        {
            var c = Obj(Map + "Chapter" + i, "tk2dSpriteAnimator", "BoxCollider");
            c.tag = "Chapters";
            // Chapter i sits at y = 1000i - 460. Chapter 1 lands at 540, 65 above level 8; chapter
            // 2 at 1540, 65 above level 16.
            c.transform.localPosition = new Vector3(0, i * 1000 - 460, 0);
            Obj(Map + "Chapter" + i + "/Stone", "UISprite");
            return c;
        }).ToArray();
        Set(map, "LevelChooseController", "chapters", chapters);
        // The same objects fill both fields; Set converts them to each field's element type,
        // whether GameObject or a component.
        Set(map, "LevelChooseController", "chaptersBoxCollider", chapters);
        Set(map, "LevelChooseController", "backgrounds", Enumerable.Range(1, 12).Select(i => Obj("UIRoot/LevelChooseMap/Background/Background" + i, "tk2dSprite")).ToArray());
        Obj(Map + "BossMovePath/Boss", "BossMovePath");
        Obj(Map + "BossMovePath/Panel", "BossTalkPanel");
        Obj(Map + "BossMovePath/Panel/BossTalk/Background/Label", "UILabel");
        Obj(Map + "BossMovePath/Panel/BossTalk/Sprite", "UISprite").transform.localPosition = new Vector3(0, 200, 0);
        var path = (iTweenPath)Obj(Map + "BossMovePath", "iTweenPath").GetComponent(typeof(iTweenPath));
        path.pathName = "BossPath";
        // The boss's path runs from the start out to (150,300) and back to the start.
        path.nodes.AddRange(new[] { Vector3.zero, new Vector3(150, 300, 0), Vector3.zero });

        // Settings: the button opens its panel of music and sound switches.
        Button(Panel + "BLAnchor/Setting", map, "LevelChooseController", "OpenSetting");
        // These buttons call SwitchMusic and SwitchSound on LevelChooseController.
        foreach (var s in new[] { "Music", "Sound" }) Button(Panel + "BLAnchor/Setting/SettingPanel/" + s + "Button", map, "LevelChooseController", "Switch" + s);
    }

    /// <summary>The first object built that carries a component of that type name.</summary>
    static GameObject Carrying(string type) =>
        built.SelectMany(r => r.GetComponentsInChildren<Component>(true)).FirstOrDefault(c => c.GetType().Name == type)?.gameObject;

    /// <summary>Sets an inspector field; objects become the field's component type, arrays of them its element type.</summary>
    static void Set(GameObject go, string type, string field, object value)
    {
        // An object without the named component is skipped with no error.
        var c = go.GetComponent(type);
        if (c == null) return;
        // GetField without binding flags finds only public instance or static fields.
        var f = c.GetType().GetField(field);
        if (value is GameObject[] gs)
        {
            // The field must be an array type; a new array of its element type replaces the
            // GameObject[].
            var a = Array.CreateInstance(f.FieldType.GetElementType(), gs.Length);
            // Each GameObject becomes the element type's component, or stays a GameObject for a
            // GameObject[] field. A missing component leaves null.
            for (int i = 0; i < gs.Length; i++) a.SetValue(As(gs[i], a.GetType().GetElementType()), i);
            value = a;
        }
        // Single GameObjects convert the same way. The converted array and plain values such as
        // ints and bools pass through As unchanged.
        f.SetValue(c, As(value, f.FieldType));
    }

    static object As(object v, Type t) => v is GameObject g && t != typeof(GameObject) ? g.GetComponent(t) : v;
}
