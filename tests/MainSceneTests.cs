/*
 * Checks the level map and prepare panel of the main scene for a new QQ player. Enter logs in
 * through ShopTests.LogIn, lets a test post progress straight to the player's server record, taps
 * Enter and waits for the map controller. EnterPastTheBoss also taps away the boss's speech and
 * waits for the boss to fly to its door. Win posts an EndGame result for one level, and the small
 * helpers read labels, sprites and animation clips at fixed scene paths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// J7-J11: the level map, the prepare panel, starting a level and buying lives.
public class MainSceneTests
{
    /// <summary>
    /// Buttons ends with a slash and is joined to a child name; Prepare is used whole or with a
    /// child path after it.
    /// </summary>
    const string Prepare = "UIRoot/Camera/Panel/CenterAnchor/PreparePanel", Buttons = "UIRoot/LevelChooseMap/LevelChooseController/Buttons/";
    static Player P => Player.Instance;
    static void See(Func<bool> condition) => Assert.True(Runner.WaitUntil(condition));
    static bool Shown(string name) => Runner.Named(name) != null;
    static string Text(string path) => Runner.Named(path).GetComponent<UILabel>().text;
    /// <summary>
    /// The clip name shows a button's state: "lock" for a locked level, otherwise its stars as a
    /// digit, such as "0" when new and "2" after a two-star win.
    /// </summary>
    static string Clip(string path) => Runner.Named(Buttons + path).GetComponent<tk2dSpriteAnimator>().CurrentClip.name;

    /// <summary>A new phone logs in by QQ as a new player, plays the given progress on the server, then enters the map.</summary>
    static void Enter(Action progress = null)
    {
        // Clearing the boss list makes the chapter-1 boss intro play again; the list gains 1 once
        // the boss has moved.
        ShopTests.LogIn("main", () => P.GetBossMoveIdList().Clear());
        progress?.Invoke();
        P.PlayStageCount = 0;
        Runner.Exec("tap EnterButton");
        See(() => Shown("LevelChooseController"));
        // One more frame, so the map has run before the test reads it.
        Runner.Frame();
    }

    /// <summary>Enters and lets the chapter's boss say its piece and fly to its door.</summary>
    static void EnterPastTheBoss(Action progress = null)
    {
        Enter(progress);
        Runner.Exec("tap LevelChooseController");
        Runner.Wait(3);
    }

    /// <summary>
    /// Eight levels to a chapter: level 8 gives 7/8 + 1 = chapter 1, and level 9 gives chapter 2.
    /// The score is 50000 per star.
    /// </summary>
    static void Win(int level, int star) => P.GetPlayerDao().EndGame(P, new Dictionary<string, object>
    {
        ["chapterId"] = (level - 1) / 8 + 1, ["stageId"] = level, ["star"] = star, ["score"] = star * 50000, ["gold"] = 0, ["stageGold"] = 0,
    });

    [Fact]
    public void J7_MapFromTheRecord_BossIntro_Scroll()
    {
        Enter();
        Assert.StartsWith("年轻的冒险者", Text(Buttons + "BossMovePath/Panel/BossTalk/Background/Label"));
        Assert.Equal("0", Clip("LevelButton1/AnimatedSprite"));
        Assert.Equal("lock", Clip("LevelButton2/AnimatedSprite"));
        Assert.Equal("door1", Clip("Chapter1"));
        // The counter reads stars won over three per open level: 0/3 with only level 1 open, and
        // 2/6 once a two-star win opens level 2.
        Assert.Equal("0/3", Text("ChapterStar/label"));
        Assert.False(Shown("LevelButton17"));

        Runner.Exec("tap LevelChooseController");
        // The tap hides the speech at once; three seconds later, the boss sits on chapter 1's
        // stone.
        Assert.False(Shown("BossMovePath/Panel"));
        Runner.Wait(3);
        Assert.Equal(Runner.Named(Buttons + "Chapter1/Stone").transform.position, Runner.Named("Boss").transform.position);
        Assert.Contains(1, P.GetBossMoveIdList());

        var map = Runner.Named("LevelChooseController").transform;
        float y = map.position.y;
        // A 1500 drag must move the map down by more than 1500, so it keeps gliding after the
        // finger lifts, far enough to show chapter 12.
        Runner.Exec("drag 320 300 0 -1500");
        Runner.Wait(2);
        Assert.True(map.position.y < y - 1500);
        Assert.True(Shown("Chapter12"));

        Screen.height = 1280; // a taller phone: the background fills its width as on the reference 1.775 screen
        try { Runner.Exec("scene mainScene"); }
        finally { Screen.height = 960; }
        float size = Runner.Named("UIRoot/LevelChooseMap").GetComponent<Camera>().orthographicSize;
        // Reloaded at 1280 high, the background's x scale must equal size × 2 / 640 / 1.775 to
        // four places; an orthographic size of 1 gives 0.003125 / 1.775 ≈ 0.00176.
        Assert.Equal(size * 2 / 640 / 1.775f, Runner.Named("UIRoot/LevelChooseMap/Background").transform.localScale.x, 4);
    }

    [Fact]
    public void J7_AfterARound_NewStarsUnlockAndTheNextPanel()
    {
        EnterPastTheBoss();
        Runner.Exec("tap LevelButton1");
        Runner.Exec("tap PlayButton");
        See(() => Application.loadedLevelName == "1");
        Win(1, 2);
        // LevelToOpen makes the reloaded map open level 2's prepare panel; six seconds pass before
        // the checks.
        LevelChooseController.LevelToOpen = 2;
        LevelMgr.Instance.LoadLevelByLoading("mainScene");
        See(() => Shown("LevelChooseController"));
        Runner.Wait(6);
        Assert.Equal("2", Clip("LevelButton1/AnimatedSprite"));
        Assert.Equal("0", Clip("LevelButton2/AnimatedSprite"));
        Assert.Equal("2/6", Text("ChapterStar/label"));
        Assert.Equal("第 2 关", Text(Prepare + "/LevelText"));
    }

    [Fact]
    public void J8_TapLevel_PreparePanelWithTasksAndSkillItems()
    {
        EnterPastTheBoss();
        Runner.Exec("tap LevelButton1");
        Assert.Equal("第 1 关", Text(Prepare + "/LevelText"));
        Assert.Equal("消除所有小鸟", Text(Prepare + "/descriptionText1"));
        Assert.Equal("积分达到10000", Text(Prepare + "/descriptionText2"));
        Assert.Equal("skill_bomb", Runner.Named(Prepare + "/Body/Skill1/bgSprite").GetComponent<UISprite>().spriteName);
        Assert.Equal("200", Text(Prepare + "/Body/Skill1/moneyLabel"));
        // A level never played shows no best score.
        Assert.False(Shown(Prepare + "/bestScoreLabel"));
        Runner.Exec("tap HelpButton");
        // A frame passes so the cloned skill entries exist before one is read.
        Runner.Frame();
        Assert.Equal("火焰爆破", Text(Prepare + "/helpObj/SkillInfoMgr/grid/SkillInfos(Clone)/nameLabel"));
        Runner.Exec("tap BackButton");
        Assert.False(Shown(Prepare));
    }

    [Fact]
    public void J8_LockedLevelOpensNothing_BossNeedsStars()
    {
        // Eight one-star wins make 8 stars: the door turns to door2, level 10 in chapter 2 stays
        // locked, and the boss asks for 12.
        EnterPastTheBoss(() => { for (int l = 1; l <= 8; l++) Win(l, 1); });
        Assert.Equal("door2", Clip("Chapter1"));
        Runner.Exec("tap LevelButton10");
        Assert.False(Shown(Prepare));
        Runner.Exec("tap Chapter1");
        Assert.Equal("需要12颗星星才能挑战Boss，\n现在有8颗。", Text("MoreStarDialog/label"));
        Assert.False(Shown(Prepare));
        Runner.Exec("tap MoreStarDialog/CloseButton");

        // Three stars on levels 1 and 2 raise the count from 8 to 12 (1 + 1 become 3 + 3), enough
        // to open the boss panel.
        Win(1, 3); Win(2, 3);
        Runner.Exec("tap Chapter1");
        Assert.Equal("BOSS 关", Text(Prepare + "/LevelText"));
    }

    [Fact]
    public void J9_StartSpendsALifeAndLoadsTheLevel()
    {
        EnterPastTheBoss();
        Runner.Exec("tap LevelButton1");
        Runner.Exec("tap PlayButton");
        // Play spends one of five lives at once and greys the fifth icon; the level then loads
        // through the loading scene.
        Assert.Equal(4, P.Live);
        Assert.Equal("live_grey", Runner.Named("LiveInfos/Live5").GetComponent<UISprite>().spriteName);
        See(() => Application.loadedLevelName == "loading");
        See(() => Application.loadedLevelName == "1");
        Assert.Equal(1, P.LastLevel);
        Assert.True(P.isMaxStage);
    }

    [Fact]
    public void J10_NoLives_BuyLiveDialog_CashRefused_Full()
    {
        // Five starts on the server drain every life, so Play opens the buy dialog instead of
        // leaving the map.
        EnterPastTheBoss(() => { for (int i = 0; i < 5; i++) P.GetPlayerDao().StartGame(P, 1, 1); });
        Runner.Exec("tap LevelButton1");
        Runner.Exec("tap PlayButton");
        Assert.True(Shown("BuyLiveDialog"));
        Assert.Equal("mainScene", Application.loadedLevelName);

        Runner.Exec("tap BuyLiveDialog/Body/Button");
        Runner.Wait(1);
        // The buy button calls the phone's pay method with that code. No payment result comes
        // back, so lives stay 0 and the dialog stays open. Goods 43 bought on the server then
        // fills the lives, so a second tap is refused as full.
        Assert.Contains("com.unity3d.player.UnityPlayer.currentActivity.pay(30000043)", Phone.Calls);
        Assert.Equal(0, P.Live);
        Assert.True(Shown("BuyLiveDialog"));

        P.GetPlayerDao().BuyGoods(P, ResourcesMgr.Instance.GetGoods(43));
        Runner.Exec("tap BuyLiveDialog/Body/Button");
        Assert.Equal("体力已经到达最大值，不能购买。", Text("CenterAnchor/Dialog/label"));
    }

    [Fact]
    public void J11_BuySkillItemWithGold_ShortOfGoldOpensGoldShop()
    {
        EnterPastTheBoss();
        Runner.Exec("tap LevelButton1");
        Runner.Exec("tap " + Prepare + "/Body/Skill1/buttonObj");
        // Each buy costs 200 of the starting 2000 gold: one leaves 1800 and ten leave 0. The
        // eleventh opens the gold shop without adding an item.
        Assert.Equal("1", Text(Prepare + "/Body/Skill1/amountLabel"));
        Assert.Equal("1800", Text("GoldInfos/label"));
        Assert.Equal(1800, P.Gold);

        for (int i = 0; i < 9; i++) Runner.Exec("tap " + Prepare + "/Body/Skill1/buttonObj");
        Assert.Equal("10", Text(Prepare + "/Body/Skill1/amountLabel"));
        Assert.Equal(0, P.Gold);
        Runner.Exec("tap " + Prepare + "/Body/Skill1/buttonObj");
        Assert.True(Shown("GoldShop"));
        Assert.Equal("10", Text(Prepare + "/Body/Skill1/amountLabel"));
    }
}
