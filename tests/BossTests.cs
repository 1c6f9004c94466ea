using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// J26-J28: boss levels and the boss on the map, gold stages and double paths, endless mode.
public class BossTests
{
    static Player P => Player.Instance;
    static MonsterListMgr Chain => MonsterListMgr.Instance;
    static List<Monster> Birds => Chain.GetMyList();
    static void See(Func<bool> condition) => Assert.True(Runner.WaitUntil(condition));
    static bool Shown(string name) => Runner.Named(name) != null;
    static string Text(string name) => Runner.Named(name).GetComponent<UILabel>().text;

    /// <summary>A new player logs in, has won the given levels, has just played the level "last" and enters the map.</summary>
    static void Enter(int last, params int[] won)
    {
        ShopTests.LogIn("boss", () => { P.GetBossMoveIdList().Clear(); P.ClearSkills(); P.ClearPlayerItems(); });
        foreach (int l in won) PlayTests.Win(l);
        P.PlayStageCount = 0;
        P.LastLevel = last;
        P.isMaxStage = last > 0;
        Runner.Exec("tap EnterButton");
        See(() => Shown("LevelChooseController"));
        Runner.Frame();
    }

    static Monster BallAt(string point) =>
        UnityEngine.Object.FindObjectsOfType(typeof(Monster)).Cast<Monster>().First(m => m.transform.position == Runner.Named(point).transform.position);
    static float Health(Boss b) => b.transform.Find("health").GetComponent<UISlider>().value;
    static List<Boss> Bosses => UnityEngine.Object.FindObjectsOfType(typeof(Boss)).Cast<Boss>().ToList();

    [Fact]
    public void J26_BossLevel_TheBossFiresAtTheCannon_BombsHurtIt_AllDeadWins()
    {
        Enter(0, Enumerable.Range(1, 8).ToArray());
        Runner.Exec("tap LevelChooseController");
        Runner.Wait(3);
        if (Shown("StarGiftDialog")) Runner.Exec("tap StarGiftDialog/Close");
        Runner.Exec("tap Chapter1");
        Runner.Exec("tap PlayButton");
        See(() => Application.loadedLevelName == "10001");
        UnityEngine.Random.InitState(1);
        Runner.Wait(2.5f);
        // The boss where the level puts it, and the two small ones of this level.
        var boss = Bosses.Single(b => b.transform.localScale == Vector3.one);
        Assert.Equal(new Vector3(0, 290, 0), boss.transform.position);
        Assert.Equal(2, Bosses.Count(b => b.transform.localScale == Vector3.one * 0.6f));
        // It fires: the cannon is locked for a while.
        See(() => Shown("BossShot"));
        Runner.Wait(1.1f);
        Assert.True(Shown("lockObj"));
        Monster ball = BallAt("firePoint");
        PlayTests.Shoot(Vector3.zero);
        Assert.Equal(ball, BallAt("firePoint"));
        Runner.Wait(3);
        Assert.False(Shown("lockObj"));

        // A bomb cleared next to it hurts it.
        BossMgr.Instance.SetCanFire(false);
        PlayTests.Hold(3);
        int t = Birds.IndexOf(Birds.OrderBy(b => Vector3.Distance(b.transform.position, boss.transform.position)).First());
        PlayTests.Kinds(t - 1, 1, 3, 3, 1);
        Birds[t].SetSpecial(SpecialState.BOMB);
        PlayTests.Shoot(Birds[t].transform.position);
        Runner.Wait(1);
        Assert.Equal(2 / 3f, Health(boss), 3);
        // Killed while the small ones fly elsewhere, the main boss alone does not win the level.
        See(() => Bosses.All(b => b == boss || Vector3.Distance(b.transform.position, boss.transform.position) > 200));
        while (Health(boss) > 0) BossMgr.Instance.CheckBombed(boss.transform.position);
        Runner.Wait(2);
        Assert.NotEqual(GameState.END, GameStateController.Instance.GetGameState());
        foreach (var b in Bosses) while (Health(b) > 0) BossMgr.Instance.CheckBombed(b.transform.position);
        Assert.False(BossMgr.HasBoss);
        See(() => P.GetPlayerBossStage(10001) != null);
    }

    [Fact]
    public void J26_AfterTheChaptersBoss_TheBossTalksOnTheMapAndFliesToTheNextChapter()
    {
        Enter(10001, Enumerable.Range(1, 8).Append(10001).ToArray());
        const string map = "UIRoot/LevelChooseMap/LevelChooseController/Buttons/";
        Assert.StartsWith("算你狠", Text(map + "BossMovePath/Panel/BossTalk/Background/Label"));
        Runner.Exec("tap LevelChooseController");
        Runner.Wait(3);
        Assert.Equal(Runner.Named(map + "Chapter2/Stone").transform.position, Runner.Named("Boss").transform.position);
        Assert.Contains(2, P.GetBossMoveIdList());
    }

    [Fact]
    public void J27_GoldAndDoublePathLevel_TwoChains_AMineDropsGold_CountedInTheMission_KeptForTheStage()
    {
        PlayTests.Play(12);
        for (int path = 0; path < 2; path++)
        {
            var chain = Birds.Where(b => b.PathId == path).ToList();
            Assert.True(chain.Count > 3);
            Assert.All(chain, b => Assert.Equal(LevelMgr.Instance.GetPosByStep(b.GetStep(), path), b.transform.position));
        }
        Assert.Contains(Birds, b => b.Special == SpecialState.GOLD);
        Assert.Equal("0/10", Text("Mission3/myText"));
        int t = PlayTests.Hold(3);
        PlayTests.Kinds(t - 1, 1, 3, 3, 1);
        Birds[t].SetSpecial(SpecialState.GOLD);
        PlayTests.Shoot(Birds[t].transform.position);
        Runner.Wait(0.7f);
        Assert.True(Shown("MakeGold(Clone)"));
        Assert.Equal("2/10", Text("Mission3/myText"));
        // Won: the gold taken is kept for the stage; the map shows what is left.
        Chain.ShowEndScore();
        See(() => P.GetPlayerStage(2, 12)?.Gold == 2);
        Runner.Exec("tap MenuButton");
        See(() => Shown("LevelButton12/Gold/Label"));
        Runner.Wait(1);
        Assert.Equal("8", Runner.Named("LevelButton12/Gold/Label").GetComponent<tk2dTextMesh>().text);
    }

    static float Front(int path) => Birds.Where(b => b.PathId == path).Max(b => b.GetStep());

    [Fact]
    public void DoublePath_BothChainsStartLevel_EachPathTakesHalfTheBirds()
    {
        PlayTests.Play(12);
        Assert.Equal(Front(0), Front(1));
        int drawn = Birds.Count(b => b.PathId == 0);
        while (MonsterCreator.Instance.Next() != null) drawn++;
        Assert.Equal(MonsterCreator.Instance.GetTotalCount() / 2, drawn);
    }

    [Fact]
    public void DoublePath_WithPathOneAlone_ItSlowsDownNearTheEnd()
    {
        PlayTests.Play(12);
        while (MonsterCreator.Instance.Next() is Monster m) m.SelfDespawn();
        Chain.ClearFront(Birds.Count(b => b.PathId == 0));
        See(() => Front(1) > LevelMgr.Instance.GetPathLength(1) - 450);
        float front = Front(1);
        Runner.Wait(1);
        Assert.InRange(Front(1) - front, 20, 40);
    }

    /// <summary>On the first path 4 [1 1] 2 [3 3] 2 4: the 2 cut off by the first clear is pulled back by the second,
    /// the birds behind back off; the second chain backs off whole, without a gap.</summary>
    [Fact]
    public void DoublePath_ABackOnTheFirstPath_TheSecondChainStaysClosed()
    {
        PlayTests.Play(12);
        Runner.Wait(1.5f);
        PlayTests.Hold(1);
        PlayTests.Kinds(0, 4, 1, 1, 2, 3, 3, 2, 4);
        Monster three = Birds[4];
        PlayTests.Shoot(Birds[1].transform.position);
        Runner.Wait(1);
        ShootPoint.Instance.SetNowKind(3);
        PlayTests.Shoot(three.transform.position);
        Runner.Wait(1);
        var chain = Birds.Where(b => b.PathId == 1).ToList();
        for (int i = 1; i < chain.Count; i++) Assert.Equal(50, chain[i - 1].GetStep() - chain[i].GetStep(), 1);
    }

    static string Kinds() => string.Join("", Birds.Select(b => b.GetKind()));
    static GameState State => GameStateController.Instance.GetGameState();

    [Fact]
    public void J28_Endless_FromItsScreen_Waves_RingWithItsSpecialWaveAndBallQueue_BackToTheMainChain_Boss_FriendBox_EndGame_AgainToTheScreen()
    {
        Enter(0);
        // A player who has seen the cannon-skill and bubble tips.
        PlayerPrefs.SetString(P.Name + "SkillTutorial", "1");
        PlayerPrefs.SetString(P.Name + "pop", "");
        RankInfoMgr.playerFriendsInfo.PlayerFriendList = new List<PlayerProto.PlayerFriendScoreMsg>
        {
            new PlayerProto.PlayerFriendScoreMsg { name = "A", score = 500, player_id = "a" },
            new PlayerProto.PlayerFriendScoreMsg { name = "B", score = 100000, player_id = "b" },
        };
        UnityEngine.Random.InitState(1);
        Runner.Exec("tap EndlessButton");
        Runner.Exec("tap StartButton");
        See(() => Application.loadedLevelName == "-1");
        Runner.Wait(3);
        Assert.Equal("波次:2", Text("myWaveText"));
        Chain.ClearFront(1);
        Runner.Wait(0.5f);
        Assert.Equal("A", Text("friendNameText"));

        // The first wave cleared: the ring with a special wave, its ball queue shown and loaded in the cannon.
        int m = Birds.FindIndex(b => b.GetKind() == 0);
        var main = Birds.Skip(m + 1).ToList();
        Assert.NotEmpty(main);
        Chain.ClearFront(m);
        See(() => State == GameState.RINGRUN && Runner.Named("pathAnim").GetComponent<tk2dSpriteAnimator>().CurrentClip.name == "-2");
        var wave = ResourcesMgr.Instance.SpecialWaveList.Single(w => w.ElementSeq + "0" == Kinds());
        Assert.Equal(wave.FireElementList, string.Concat(Enumerable.Range(1, 5).Select(i => Runner.Named("Ball" + i).GetComponent<UISprite>().spriteName.Substring(1))));
        Assert.Equal(wave.FireElementList[0] - '0', BallAt("firePoint").GetKind());
        Assert.Equal("B", Text("friendNameText"));
        Assert.Equal("100000", Text("friendText"));

        // Five shots and the main chain is back; here the boss is announced and comes.
        Callback<bool> seed = ring => { if (!ring) UnityEngine.Random.InitState(487); };
        Messenger<bool>.AddListener("PathChange", seed);
        for (int i = 0; i < 6; i++) { PlayTests.Shoot(new Vector3(-200, 0, 0)); Runner.Wait(0.3f); }
        See(() => State == GameState.RUN);
        Messenger<bool>.RemoveListener("PathChange", seed);
        Assert.False(Shown("BallShower"));
        Assert.Equal(main, Birds.Take(main.Count));
        Assert.All(main, b => Assert.Equal(LevelMgr.Instance.GetPosByStep(b.GetStep()), b.transform.position));
        Assert.True(Shown("backObj"));
        Assert.Empty(Bosses);
        Runner.Wait(3.2f);
        Assert.Single(Bosses);
        Assert.False(Shown("backObj"));

        // The chain reaches the end; no revive: the game is over and its score sent.
        See(() => Shown("ReLifePanel"));
        string score = Text("myScoreText");
        See(() => P.MaxScore.ToString() == score);

        // Play again: the endless screen.
        See(() => Shown("LostPanel/RestartButton"));
        Runner.Exec("tap LostPanel/RestartButton");
        See(() => Shown(ShopTests.Panel + "PreparedModule"));
    }

    /// <summary>9 of the stage's 10 gold taken before: each wave brings one mine, not one per 12 birds.</summary>
    [Fact]
    public void GoldMines_AWaveBringsNoMoreMinesThanTheGoldLeft()
    {
        PlayTests.Play(12);
        P.GetPlayerDao().EndGame(P, new Dictionary<string, object>
        {
            ["chapterId"] = 2, ["stageId"] = 12, ["star"] = 1, ["score"] = 1, ["gold"] = 0, ["stageGold"] = 9,
        });
        for (int w = 1; w <= 3; w++)
            Assert.Single(MonsterCreator.Instance.GenerateWaveElement(MonsterCreator.Instance.Stage, w), i => i.Buffid == 6);
    }
}
