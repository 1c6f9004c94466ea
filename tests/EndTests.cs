/*
 * Plays levels to their ends and checks what the game shows and saves: the win panel with score,
 * stars, gold and experience, the level-up and friend panels, the lose path through the revive
 * panel, revives paid with cash or an item, timed levels, and the gold stage. PlayTests starts
 * levels and reshapes the chain of birds, setting their kinds and special states, so that one
 * aimed shot causes a known run of clears. Results are read off named UI objects after waits long
 * enough for the panels' animations. The editor's test keys, enabled through P.testMode, are used
 * to take time off the clock or end a round.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// J23-J25: the end of a level: win, lose, revive, the result panels, timed levels.
public class EndTests
{
    static Player P => Player.Instance;
    static List<Monster> Birds => MonsterListMgr.Instance.GetMyList();
    /// <summary>
    /// A level also counts as ended when time is stopped, which is the state the end panels put the
    /// game in.
    /// </summary>
    static bool Ended => GameStateController.Instance.GetGameState() == GameState.END || Time.timeScale == 0;
    /// <summary>
    /// Waits for the condition with a limit of 30 and fails the test if it never holds.
    /// </summary>
    static void See(Func<bool> condition) => Assert.True(Runner.WaitUntil(condition, 30));
    static bool Shown(string name) => Runner.Named(name) != null;
    static string Text(string name) => Runner.Named(name).GetComponent<UILabel>().text;
    static string Sprite(string name) => Runner.Named(name).GetComponent<UISprite>().spriteName;
    const string Prepare = "UIRoot/Camera/Panel/CenterAnchor/PreparePanel";
    /// <summary>
    /// The map shows a level's stars as the name of the clip on its button's animated sprite.
    /// </summary>
    static string Clip(string button) => Runner.Named(button + "/AnimatedSprite").GetComponent<tk2dSpriteAnimator>().CurrentClip.name;

    /// <summary>One shot into the held chain laid out front 4 … 2 1 [3 3] 1 1 2 2 … 4 back: each clear closes the
    /// chain on the next pair, the last one on all the rest; with no pairs all are 3s.</summary>
    static void ComboShot(int pairs = 6)
    {
        // n pairs fit only with one bird left before index t-n and one left after the 2n birds
        // that follow the two 3s. For example, t=5 with 20 birds gives n = min(4, 6, 6) = 4.
        int t = PlayTests.Hold(3), n = Math.Max(0, Math.Min(Math.Min(t - 1, (Birds.Count - t - 3) / 2), pairs));
        // Birds of kind 0 keep their kind; every other bird becomes filler of kind 4, or kind 3
        // when there are no pairs, so that one shot clears the whole chain.
        foreach (var b in Birds.Where(b => b.GetKind() != 0)) { b.SetKind(n > 0 ? 4 : 3); b.SetSpecial(SpecialState.NULL); }
        // For n=2, from index t-2 the kinds set are 1 2 3 3 2 2 1 1. The shot at index t clears
        // the 3s, then the 2 joins the 2 2, then the 1 joins the 1 1, and finally the filler
        // closes up.
        PlayTests.Kinds(t - n, Enumerable.Range(0, n).Select(i => 1 + (n - i) % 2).Concat(new[] { 3, 3 })
            .Concat(Enumerable.Range(1, n).SelectMany(i => new[] { 1 + i % 2, 1 + i % 2 })).ToArray());
        PlayTests.Shoot(Birds[t].transform.position);
        Runner.Wait(3);
        // Birds may be frozen when the clears finish, so they are released before the next round
        // of birds rolls in.
        MonsterListMgr.Instance.DisFrozen();
    }

    /// <summary>Lets up to 30 birds roll in and fires a combo shot, again and again, until the level ends.</summary>
    static void ClearChain(int pairs = 6)
    {
        while (!Ended)
        {
            // Waits up to 40 half-second steps, 20 s, for the chain to reach 30 birds, and stops
            // early if the level ends.
            for (int i = 0; i < 40 && Birds.Count < 30 && !Ended; i++) Runner.Wait(0.5f);
            if (Birds.Count > 0 && !Ended) ComboShot(pairs);
        }
    }

    [Fact]
    public void J23_ChainClearedWithTheMissionsMet_EndScore_Result_LevelUp_FriendPassed_Map()
    {
        PlayTests.Play(8);
        // Win plays level 8 to a win. The second Play of level 8 then has a friend's lower score
        // to compare against.
        PlayTests.Win(8); // a friend who passed level 8 with a low score
        PlayTests.Play(8);
        ClearChain();
        int score = ScoreMgr.Instance.GetScore();
        See(() => Shown("winPanel"));
        // The score shown on the win panel is larger than the score at the last clear, because an
        // end score is added on top.
        Assert.True(ScoreMgr.Instance.GetScore() > score); // the end score
        score = ScoreMgr.Instance.GetScore();
        Assert.Equal(score, P.MaxScore);
        Assert.Equal(8, P.MaxStageId);
        Assert.Equal(LevelConfig.Star, P.GetPlayerStage(8).Star);
        Runner.Wait(5);
        Assert.Equal("第 8 关", Text("maxScoreLabel"));
        Assert.Equal("得分:" + score, Text("nowScoreLabel2"));
        Assert.Equal(Enumerable.Range(1, 3).Select(i => i <= LevelConfig.Star), Enumerable.Range(1, 3).Select(i => Shown("starUI/Star" + i)));
        Assert.Equal("320", Text("goldLabel"));
        // The experience gained is the score divided by 100, using integer division.
        Assert.Equal("+" + score / 100, Text("addExpLabel"));
        Assert.Equal("LV." + P.Level, Text("levelLabel"));

        Runner.Exec("tap OverButton");
        Assert.Contains(" X ", Text("rewardText1"));
        Assert.Equal(P.Level.ToString(), Text("lnc/label"));
        Runner.Exec("tap OkButton");
        Assert.False(Shown("LevelUpPanel"));
        Assert.Equal(P.Name, Text("ownPlayer/nameText"));
        Assert.Equal(score.ToString(), Text("ownPlayer/scoreText"));
        // The friend's score from the earlier win is lower than this one, so the friend panel
        // shows this player passing the friend.
        Assert.True(int.Parse(Text("otherPlayer/scoreText")) < score);
        Runner.Wait(3);
        Assert.True(Shown("OverFriendPanel/rankText"));

        Runner.Exec("tap MenuButton");
        See(() => Shown("LevelChooseController"));
        Runner.Wait(6);
        // The level button's clip name equals the number of stars earned.
        Assert.Equal(LevelConfig.Star.ToString(), Clip("LevelButton8"));
    }

    [Fact]
    public void ThreeStarWin_TheLifeThePanelShowsIsGivenBack()
    {
        PlayTests.Play(8);
        int level = P.Level;
        // Four lives are left while the level is being played.
        Assert.Equal(4, P.Live);
        // Adding this score before clearing the chain is what makes the win a three-star win.
        ScoreMgr.Instance.AddScore(120000);
        ClearChain();
        See(() => Shown("winPanel"));
        Assert.Equal(3, LevelConfig.Star);
        Runner.Wait(5);
        Runner.Exec("tap OverButton");
        Runner.Exec("tap OkButton");
        Runner.Wait(3);
        Runner.Exec("tap MenuButton");
        See(() => Shown("LevelChooseController"));
        Runner.Frame();
        // Sums the lives (reward key 3) granted by each level reached through level-up since the
        // start. Those lives come on top of the one that is given back.
        int rewarded = Enumerable.Range(level + 1, P.Level - level).Sum(l => ResourcesMgr.Instance.GetLevel(l).Reward.TryGetValue(3, out int n) ? n : 0);
        // 4 lives while playing plus the one given back makes 5.
        Assert.Equal(5 + rewarded, P.Live); // level-up rewards come on top
        Assert.Equal("live_red", Runner.Named("LiveInfos/Live5").GetComponent<UISprite>().spriteName);
    }

    [Fact]
    public void VictoryCondition_ThirtyBlueBirds_WinAtOnce_OneEndGame_ContinueOpensTheNextLevel()
    {
        PlayTests.Play(9);
        Runner.Wait(8);
        int t = PlayTests.Hold(3);
        // Turning every non-zero-kind bird blue lets one shot clear them all, which meets this
        // level's goal right away.
        foreach (var b in Birds.Where(b => b.GetKind() != 0)) b.SetKind(3);
        PlayTests.Shoot(Birds[t].transform.position);
        See(() => Shown("winPanel"));
        Runner.Wait(3);
        // The win is reported once, so the play count is exactly 1.
        Assert.Equal(1, P.PlayStageCount);
        Assert.Equal(1, P.GetPlayerStage(9).Star);
        Assert.Equal("360", Text("goldLabel"));
        Assert.Equal("继续闯关", Text("lostLabel"));
        Runner.Exec("tap ContinueButton");
        See(() => Shown("LevelChooseController"));
        Runner.Wait(6);
        Assert.Equal("1", Clip("LevelButton9"));
        // Level 10 is now open with no stars, and the prepare panel opens on it.
        Assert.Equal("0", Clip("LevelButton10"));
        Assert.Equal("第 10 关", Text(Prepare + "/LevelText"));
    }

    [Fact]
    public void ChainClearedWithTheMissionsUnmet_Loses_GameOver_MapButton()
    {
        PlayTests.Play(8);
        // With no pairs the chain clears in one shot for a low score, so the missions fail and the
        // revive panel opens.
        ClearChain(0);
        Assert.True(Shown("ReLifePanel"));
        Assert.True(ScoreMgr.Instance.GetScore() < 40000);
        Runner.Exec("tap CloseButton");
        See(() => Shown("lostPanel"));
        Runner.Exec("tap OverButton");
        See(() => Shown("LevelChooseController"));
        Runner.Wait(4);
        // After a loss, going back to the map does not open the prepare panel.
        Assert.False(Shown(Prepare));
        Assert.Equal(0, P.PlayStageCount);
    }

    [Fact]
    public void J24_ChainAtTheEnd_ReviveCountdown_CashRefused_GameOver_LostViewWithTheMissions_Retry()
    {
        PlayTests.Play(8);
        // Without any shots the chain reaches its end, which opens the revive offer.
        See(() => Shown("ReLifePanel"));
        Assert.Equal("复活\n￥2", Text("btnLabel"));
        Runner.Wait(1);
        float fill = Runner.Named("timerBar").GetComponent<UISprite>().fillAmount;
        // After one second the countdown bar has drained to somewhere between 0.7 and 0.9.
        Assert.InRange(fill, 0.7f, 0.9f);
        Runner.Exec("tap ReLifeButton");
        Runner.Frame();
        // Buying a revive with cash calls billing. The call is refused and the countdown keeps
        // running.
        Assert.EndsWith("pay(30000033)", ShopTests.LastCall);
        Runner.Wait(1);
        Assert.True(Runner.Named("timerBar").GetComponent<UISprite>().fillAmount < fill);
        Runner.Wait(4);
        Assert.False(Shown("ReLifePanel"));
        See(() => Shown("lostPanel"));
        Assert.False(Shown("winPanel"));
        Assert.Equal("得分：" + ScoreMgr.Instance.GetScore(), Text("myLostShower/scoreLabel"));
        Assert.Equal(new[] { "failed", "failed" }, new[] { Sprite("myLostShower/x0"), Sprite("myLostShower/x1") });
        // Both missions are listed as failed: a score of 20000 and a goal reached 0 of 2 times.
        Assert.Equal("20000 0/2", Text("myLostShower/Mission0/myText") + " " + Text("myLostShower/Mission1/myText"));
        Assert.Equal("再试一次", Text("lostLabel"));
        Assert.Equal(0, P.PlayStageCount); // a lost level is not reported (InGameUI.OnGameOver)
        Runner.Exec("tap ContinueButton");
        See(() => Shown("LevelChooseController"));
        Runner.Wait(4);
        Assert.Equal("第 8 关", Text(Prepare + "/LevelText"));
    }

    [Fact]
    public void J25_TimeOverWithTheMissionsUnmet_Loses_ReviveWithItem9AddsTime()
    {
        PlayTests.Play(9);
        // Buying goods 33 gives an item that the revive uses; after reviving, item 9's amount is
        // 0.
        P.GetPlayerDao().BuyGoods(P, ResourcesMgr.Instance.GetGoods(33));
        Assert.Equal(((int)GameStateController.Instance.GetLeftTime()).ToString(), Text("timeText"));
        P.testMode = true; // the editor's key t takes 10 s off the clock each time
        // Six presses take 60 s off the clock, enough for time to run out.
        for (int i = 0; i < 6; i++) Runner.Exec("key t");
        P.testMode = false;
        Runner.Wait(1);
        Assert.Equal("0", Text("timeText"));
        Assert.Equal("4", Sprite("timeBonusSpr"));
        See(() => Shown("ReLifePanel"));
        float front = Birds[0].GetStep();
        Runner.Exec("tap ReLifeButton");
        Assert.False(Shown("ReLifePanel"));
        Runner.Wait(2);
        Assert.Equal(0, P.GetPlayerItem(9).Amount);
        // Two seconds after the revive, 27 to 29 s are left, so the revive has added time to the
        // empty clock.
        Assert.InRange(GameStateController.Instance.GetLeftTime(), 27, 29);
        // The revive also moves the front bird back along the path.
        Assert.True(Birds[0].GetStep() < front);
    }

    [Fact]
    public void J25_TimeBonus_TimeOverWithTheMissionsMet_Wins()
    {
        PlayTests.Play(9);
        Runner.Wait(8);
        float left = GameStateController.Instance.GetLeftTime();
        ComboShot();
        Runner.Wait(2);
        // The first wave cleared: its separator leaves the chain and its time bonus flies to the clock (+5 s).
        Assert.True(GameStateController.Instance.GetLeftTime() > left - 5 + 4);
        Assert.True(ScoreMgr.Instance.GetScore() >= 10000);
        P.testMode = true;
        // Seven presses take 70 s off the clock. The missions are already met, so the time running
        // out ends in a win.
        for (int i = 0; i < 7; i++) Runner.Exec("key t");
        P.testMode = false;
        See(() => Shown("winPanel"));
        Assert.Equal(9, P.MaxStageId);
    }

    [Fact]
    public void LostView_TheBossKillMissionIsMarkedFailed()
    {
        PlayTests.Play(8);
        // Setting the chapter first makes the level loaded next play as a boss level.
        LevelMgr.Instance.CurChapter = 10000; // as the map's boss door sets it
        LevelMgr.Instance.LoadLevelByLoading("10001");
        See(() => Shown("ReLifePanel"));
        Runner.Exec("tap CloseButton");
        See(() => Shown("lostPanel"));
        // With no kill, the lost view marks its kill mission as failed.
        Assert.Equal("击杀 failed", Text("myLostShower/Mission1/myText") + " " + Sprite("myLostShower/x1"));
    }

    [Fact]
    public void GoldStage_TheMineGivesNoMoreThanItHolds()
    {
        PlayTests.Play(12);
        for (int k = 0; k < 2; k++)
        {
            int t = PlayTests.Hold(3);
            // Each round sets four birds from index t to kinds 3 3 3 1, and the three 3s carry
            // gold. Two rounds clear six gold birds.
            PlayTests.Kinds(t, 3, 3, 3, 1);
            for (int i = t; i < t + 3; i++) Birds[i].SetSpecial(SpecialState.GOLD);
            PlayTests.Shoot(Birds[t].transform.position);
            Runner.Wait(1);
        }
        // The gold mission shows 10/10, capped at what the mine holds.
        Assert.Equal("10/10", Text("Mission3/myText"));
        P.testMode = true; // the editor's key v ends the round with the end score
        Runner.Exec("key v");
        P.testMode = false;
        See(() => Shown("winPanel"));
        Runner.Wait(4);
        Assert.Equal(10, P.GetPlayerStage(12).Gold);
        // The gold saved for the stage is 10, the same as what the mine holds.
        Assert.Equal("490", Text("goldLabel"));
    }
}
