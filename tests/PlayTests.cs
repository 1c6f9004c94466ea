/*
 * Plays real levels. Play logs a fresh player in, posts three-star wins for the levels before the
 * chosen one, walks the map to it and starts it, then seeds Unity's random generator with the
 * level number. Tests rewrite the kinds and special states of birds in the chain held by
 * MonsterListMgr, load the cannon through ShootPoint, and fire by sending a finger down and up at
 * a world point turned into screen coordinates. Hold freezes the chain first so a shot lands where
 * it is aimed, and Target picks a bird near the middle with a clear line to the cannon.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// J20-J22: the chain and the cannon, clears and combos, special balls and birds, skills, pause.
public class PlayTests
{
    static Player P => Player.Instance;
    static MonsterListMgr Chain => MonsterListMgr.Instance;
    /// <summary>
    /// The live list, with index 0 at the front holding the largest step; indices shift as birds
    /// are inserted or cleared.
    /// </summary>
    static List<Monster> Birds => Chain.GetMyList();
    static void See(Func<bool> condition) => Assert.True(Runner.WaitUntil(condition));
    static bool Shown(string name) => Runner.Named(name) != null;
    static string Text(string name) => Runner.Named(name).GetComponent<UILabel>().text;

    /// <summary>A new player logs in, has won the levels before (and the chapter's boss), picks the level on the map
    /// and starts it; the mission reminder has gone.</summary>
    internal static void Play(int level)
    {
        // The callback clears the boss list, skills and items, so every play starts with no bought
        // items.
        ShopTests.LogIn("play", () => { P.GetBossMoveIdList().Clear(); P.ClearSkills(); P.ClearPlayerItems(); });
        for (int l = 1; l < level; l++) Win(l);
        // From level 9 on, stage 10001 is won too; Win files it under chapter 10000.
        if (level > 8) Win(10001);
        P.PlayStageCount = 0;
        Runner.Exec("tap EnterButton");
        See(() => Shown("LevelChooseController"));
        Runner.Frame();
        Runner.Exec("tap LevelChooseController");
        Runner.Wait(3);
        // Closed if it appears, so the next taps reach the map.
        if (Shown("StarGiftDialog")) Runner.Exec("tap StarGiftDialog/Close");
        Runner.Exec("tap LevelButton" + level);
        Runner.Exec("tap PlayButton");
        See(() => Application.loadedLevelName == level.ToString());
        // Seeding with the level number makes the random draws after the start repeat from run to
        // run.
        UnityEngine.Random.InitState(level);
        Runner.Wait(2.5f);
    }

    /// <summary>
    /// Stages above 10000 are filed under chapter 10000; every win records 3 stars.
    /// </summary>
    internal static void Win(int level) => P.GetPlayerDao().EndGame(P, new Dictionary<string, object>
    {
        ["chapterId"] = level > 10000 ? 10000 : (level - 1) / 8 + 1, ["stageId"] = level, ["star"] = 3, ["score"] = 1, ["gold"] = 0, ["stageGold"] = 0,
    });

    static string At(Vector3 world)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(world);
        // Invariant culture keeps "." as the decimal mark on any machine, giving, e.g., "320.5
        // 480".
        return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} {1}", p.x, p.y);
    }

    /// <summary>A finger down and up at that point of the world.</summary>
    internal static void Shoot(Vector3 world)
    {
        Runner.Exec("down " + At(world));
        Runner.Exec("up " + At(world));
    }

    /// <summary>The lowest bird near the middle: nothing stands between it and the cannon.</summary>
    internal static int Target() => Birds.IndexOf(Birds.Where(b => Math.Abs(b.transform.position.x) < 250)
        .OrderBy(b => Math.Round(b.transform.position.y)).ThenBy(b => Math.Abs(b.transform.position.x)).First());

    /// <summary>Gives the birds from index i on these kinds, without bubbles or ice.</summary>
    internal static void Kinds(int i, params int[] kinds)
    {
        // i + kinds.Length − 1 must be a valid index; special states are cleared so each bird acts
        // as a plain one of its kind.
        for (int k = 0; k < kinds.Length; k++)
        {
            Birds[i + k].SetKind(kinds[k]);
            Birds[i + k].SetSpecial(SpecialState.NULL);
        }
    }

    /// <summary>
    /// Finds the ball standing on the named point, so firePoint gives the loaded ball and nextPoint
    /// the one after; First throws when none is there.
    /// </summary>
    static Monster BallAt(string point) =>
        UnityEngine.Object.FindObjectsOfType(typeof(Monster)).Cast<Monster>().First(m => m.transform.position == Runner.Named(point).transform.position);

    static string Score => Text("InGameUI/myScoreText");

    [Fact]
    public void J20_ChainRollsOut_CannonSwapsAndShoots_ThreeClear()
    {
        Play(8);
        Assert.True(Birds.Count > 20);
        // The front bird stands on the path at its step, and its step grows as the chain rolls.
        Assert.Equal(LevelMgr.Instance.GetPosByStep(Birds[0].GetStep()), Birds[0].transform.position);
        float front = Birds[0].GetStep();
        Runner.Wait(1);
        Assert.True(Birds[0].GetStep() > front);

        // Tapping the cannon swaps the two balls: 1 loaded with 2 next becomes 2 loaded with 1
        // next.
        ShootPoint.Instance.SetNowKind(1);
        ShootPoint.Instance.SetNextKind(2);
        Runner.Exec("tap cannon");
        Assert.Equal("b2", BallAt("firePoint").spr.spriteName);
        Assert.Equal("b1", BallAt("nextPoint").spr.spriteName);

        // Two blue birds; a blue ball aimed where they will be when it arrives makes three.
        int t = Target();
        // Birds t and t+1 become blue (3) between two 1s. Aiming 25 steps ahead of bird t allows
        // for the chain moving during the ball's flight. A three clear scores 300 × 1.02, shown as
        // 306.
        Kinds(t - 1, 1, 3, 3, 1);
        var blue = Birds.GetRange(t, 2);
        ShootPoint.Instance.SetNowKind(3);
        ShootPoint.Instance.SetNextKind(1);
        Shoot(LevelMgr.Instance.GetPosByStep(Birds[t].GetStep() + 25));
        Assert.Equal("b1", BallAt("firePoint").spr.spriteName);
        Runner.Wait(1);
        Assert.Empty(blue.Intersect(Birds));
        Assert.Equal("306", Score);
        Assert.True(Runner.Named("ScoreBar/mySlider").GetComponent<UISlider>().value > 0);
    }

    /// <summary>A wave of one kind draws that kind; the creator put back after a wave's end or its last bird.</summary>
    [Fact]
    public void Waves_OneKindWave_CursorPutBack()
    {
        Play(8);
        var creator = MonsterCreator.Instance;
        Wave wave = creator.Stage.GetWaveList()[0];
        var kinds = wave.ElementList;
        // Every element except the last drawn from a wave of only kind 2 must be kind 2; the list
        // is put back in finally because the running level keeps using this stage.
        wave.ElementList = new List<string> { "2" };
        try { Assert.All(creator.GenerateWaveElement(creator.Stage, wave.Id).SkipLast(1), i => Assert.Equal(2, i.Kind)); }
        finally { wave.ElementList = kinds; }
        int n = creator.GetWaveIndex();
        // Elements are drawn until one of kind 0, and BackCursor must return the wave index to
        // where it was. Drawing to null and stepping back once must leave a kind-0 element next.
        while (creator.Next().GetKind() != 0) { }
        creator.BackCursor();
        Assert.Equal(n, creator.GetWaveIndex());
        while (creator.Next() != null) { }
        creator.BackCursor();
        Assert.Equal(0, creator.Next().GetKind());
    }

    /// <summary>The chain held still (as the tutorials hold it) with the ball loaded, so a shot hits where it is aimed.</summary>
    internal static int Hold(int kind)
    {
        // The chain stops as in the tutorials, and a frame passes so it stands still before the
        // kind is loaded and the target chosen.
        Chain.OnFrozenByTutorial();
        Runner.Frame();
        ShootPoint.Instance.SetNowKind(kind);
        return Target();
    }

    static float Fill(string star) => Runner.Named("SkillShower/" + star).GetComponent<UISprite>().fillAmount;

    [Fact]
    public void Insert_AnotherColourGoesInFrontOfTheBirdHitAndPushesTheChainOn()
    {
        Play(8);
        // A kind-4 ball hits a kind-2 bird between 1s. With no match, it joins at index t, 50
        // steps ahead of the hit bird (a hit at 400 puts it at 450), and every bird in front keeps
        // a gap of at least 50.
        int t = Hold(4);
        Kinds(t - 1, 1, 2, 1);
        Monster hit = Birds[t], ball = BallAt("firePoint");
        int count = Birds.Count;
        Shoot(hit.transform.position);
        Runner.Wait(1);
        Assert.Equal(count + 1, Birds.Count);
        Assert.Equal(t, Birds.IndexOf(ball));
        Assert.Equal(hit.GetStep() + 50, ball.GetStep());
        Assert.Equal(LevelMgr.Instance.GetPosByStep(ball.GetStep()), ball.transform.position);
        for (int i = 0; i < t; i++) Assert.True(Birds[i].GetStep() - Birds[i + 1].GetStep() >= 50);
    }

    [Fact]
    public void Clear_ThreeOrMoreOfAKind_NotTwo_ChargesTheCannon()
    {
        Play(8);
        int t = Hold(3);
        // A 3 shot at a lone 3 makes only two: the ball joins, the count rises by one and nothing
        // scores. The second 3 hits that joined ball and makes three, so the count ends at count +
        // 1 + 1 − 3 = count − 1, and the first star fills to 0.195.
        Kinds(t - 1, 1, 3, 2);
        int count = Birds.Count;
        Shoot(Birds[t].transform.position);
        Runner.Wait(1);
        Assert.Equal(count + 1, Birds.Count);
        Assert.Equal("0", Score);
        ShootPoint.Instance.SetNowKind(3);
        Shoot(Birds[t].transform.position);
        Runner.Wait(1);
        Assert.Equal(count - 1, Birds.Count);
        Assert.Equal("306", Score);
        Assert.Equal(0.195f, Fill("Star1"), 3);
    }

    [Fact]
    public void Combo_TheChainClosesAndClearsAgain()
    {
        Play(8);
        int t = Hold(3);
        // front ... 4 2 1 [3 3] 1 1 2 2 4 ... back: each clear pulls the front part back onto a pair of its colour.
        Kinds(t - 3, 4, 2, 1, 3, 3, 1, 1, 2, 2, 4);
        // The eight cleared are 2 1 3 3 1 1 2 2 from t − 2, and the 4 in front survives because
        // two 4s do not clear. Each further clear scores 300 more than the last: (300 + 600 + 900)
        // × 1.02 = 1836.
        var cleared = Birds.GetRange(t - 2, 8);
        Monster four = Birds[t - 3];
        Shoot(Birds[t].transform.position);
        Runner.Wait(3);
        Assert.Empty(cleared.Intersect(Birds));
        Assert.Contains(four, Birds);
        Assert.Equal("1/2", Text("Mission2/myText"));
        Assert.Equal((int)((300 + 300 * 2 + 300 * 3) * 1.02f), int.Parse(Score));
    }

    /// <summary>The skills load a special ball; shot at the middle of 1 3 [4] 3 1 it acts as MonsterListMgr says.</summary>
    [Theory]
    [InlineData(Skill.COLORCHANGE)] [InlineData(Skill.REPLACEBALL)] [InlineData(Skill.ERASE)]
    [InlineData(Skill.FIRE)] [InlineData(Skill.COLORERASE)] [InlineData(Skill.BOMB)]
    public void SpecialBalls(Skill skill)
    {
        Play(8);
        int t = Hold(2);
        // Bird t (4) sits between 3s, then 1s; near is the 3 4 3 around it, and far is every bird
        // more than 260 away. CastSkill loads the special ball, which vanishes on impact. Colour
        // change turns the five into the loaded kind 2, replace-ball leaves only the last of near,
        // and colour erase removes every 4. The rest clear near, the bomb sparing far.
        Kinds(t - 2, 1, 3, 4, 3, 1);
        var near = Birds.GetRange(t - 1, 3);
        Vector3 hit = Birds[t].transform.position;
        var far = Birds.Where(b => Vector3.Distance(b.transform.position, hit) > 260).ToList();
        SkillBonusMgr.Instance.CastSkill(skill, hit, 1);
        Monster ball = BallAt("firePoint");
        Shoot(hit);
        Runner.Wait(1);
        Assert.False(ball.gameObject.activeSelf);
        switch (skill)
        {
            case Skill.COLORCHANGE: Assert.All(Birds.GetRange(t - 2, 5), b => Assert.Equal(2, b.GetKind())); break;
            case Skill.REPLACEBALL: Assert.Equal(new[] { near[2] }, near.Intersect(Birds)); break;
            case Skill.COLORERASE: Assert.DoesNotContain(Birds, b => b.GetKind() == 4); break;
            default:
                Assert.Empty(near.Intersect(Birds));
                if (skill == Skill.BOMB) Assert.Equal(far, far.Intersect(Birds));
                break;
        }
    }

    [Fact]
    public void SpecialBirds_ShieldBreaksFirst_BubbleBreaksTheBall()
    {
        Play(8);
        int t = Hold(2);
        // The shielded 2 at t, the 2 behind it and the kind-2 ball make three. The ball and the
        // plain 2 are cleared, so the count ends one down, while the shielded bird stays and loses
        // its shield.
        Kinds(t - 1, 1, 2, 2, 1);
        Monster iced = Birds[t];
        iced.SetSpecial(SpecialState.SHEILD);
        int count = Birds.Count;
        Shoot(Birds[t + 1].transform.position);
        Runner.Wait(1);
        Assert.Equal(count - 1, Birds.Count);
        Assert.Contains(iced, Birds);
        Assert.Equal(SpecialState.NULL, iced.Special);
        Assert.Equal("714", Score);

        Monster bubble = Birds[t = Target()], ball = BallAt("firePoint");
        // A bubble (EAT) bird swallows the ball: the chain keeps its size and the ball is
        // deactivated.
        bubble.SetSpecial(SpecialState.EAT);
        count = Birds.Count;
        Shoot(bubble.transform.position);
        Runner.Wait(1);
        Assert.Equal(count, Birds.Count);
        Assert.False(ball.gameObject.activeSelf);
    }

    [Fact]
    public void SpecialBirds_TwoShieldsClosedOnByACombo_BothBreak()
    {
        Play(8);
        int t = Hold(3);
        // front ... 1 2 2 [3 3] 2 1 ... back: the shielded pair is pulled back onto the 2 behind.
        Kinds(t - 3, 1, 2, 2, 3, 3, 2, 1);
        // The two shields sit on the 2 2 in front of the 3 3; after that clear, they close on the
        // 2 behind and must survive with shields broken.
        var shields = Birds.GetRange(t - 2, 2);
        shields.ForEach(b => b.SetSpecial(SpecialState.SHEILD));
        Shoot(Birds[t].transform.position);
        Runner.Wait(2);
        Assert.All(shields, b => { Assert.Contains(b, Birds); Assert.Equal(SpecialState.NULL, b.Special); });
    }

    [Fact]
    public void Lightning_OnTheOnlyBirdLeft_ClearsIt()
    {
        Play(8);
        Hold(2);
        while (MonsterCreator.Instance.Next() is Monster m) m.SelfDespawn();
        // With the creator drained and all birds but one cleared from the back, a single bird
        // remains for the lightning ball, which must still clear it.
        Chain.ClearBack(Birds.Count - 1);
        See(() => Birds.Count == 1);
        Monster last = Birds[0];
        SkillBonusMgr.Instance.CastSkill(Skill.ERASE, last.transform.position, 1);
        Shoot(last.transform.position);
        Runner.Wait(1);
        Assert.DoesNotContain(last, Birds);
    }

    [Fact]
    public void SkillPickUp_HitByABall_CastsItsSkill()
    {
        Play(8);
        int t = Hold(3);
        // Skill chance 100 makes the clear drop a pickup showing ERASE. Hitting it with a ball
        // loads kind 14, the same kind the full cannon bar loads.
        ScoreMgr.Instance.ChangeBaseSkillProb(100);
        Kinds(t - 1, 1, 3, 3, 1);
        Shoot(Birds[t].transform.position);
        Runner.Wait(1);
        var bonus = Runner.Named("SkillBonus");
        Assert.Equal("ERASE", bonus.GetComponent<UISprite>().spriteName);
        ShootPoint.Instance.SetNowKind(1);
        Shoot(bonus.transform.position);
        Runner.Wait(1);
        Assert.False(Shown("SkillBonus"));
        Assert.Equal(14, ShootPoint.Instance.GetNowKind());
    }

    [Fact]
    public void CannonSkill_FiresWhenTheBarIsFull()
    {
        Play(8);
        Hold(1);
        int count = Birds.Count;
        // With an empty bar the tap does nothing. 200 progress fills the first star to 1, and the
        // tap then loads kind 14 and lowers the fill; its shot must clear more than five birds.
        Runner.Exec("tap SkillShower");
        Assert.Equal(count, Birds.Count);
        ShootPoint.Instance.AddSkillProg(200);
        Assert.Equal(1, Fill("Star1"));
        Runner.Exec("tap SkillShower");
        Assert.Equal(14, ShootPoint.Instance.GetNowKind());
        Assert.True(Fill("Star1") < 1);
        Shoot(Birds[Target()].transform.position);
        Runner.Wait(1);
        Assert.True(Birds.Count < count - 5);
    }

    [Fact]
    public void J21_ItemSkill_BoughtWithGold_Used_CooledDown_GoldShopWhenShort()
    {
        Play(8);
        // The frozen item costs 150 of the 2000 gold and is used at once, so its stock and skill
        // count fall to 0. The chain stands still through the first five seconds, and after ten
        // the ice and cooldown are gone.
        Runner.Exec("tap Skill2/buttonObj");
        Assert.Equal(1850, P.Gold);
        Runner.Frame();
        Assert.Equal("1850", Runner.Named("goldText").GetComponent<UILabel>().text);
        Assert.Equal(0, P.GetGameSkillNum(Skill.FROZEN));
        Assert.True(Shown("Skill2/skillCd/sprite"));
        Assert.True(Shown("iceObj"));
        See(() => P.GetPlayerItem(21).Amount == 0);
        float front = Birds[0].GetStep();
        Runner.Wait(5);
        Assert.Equal(front, Birds[0].GetStep());
        Runner.Wait(5);
        Assert.False(Shown("iceObj"));
        Assert.False(Shown("Skill2/skillCd/sprite"));
        Assert.True(Birds[0].GetStep() > front);

        // The sorting item costs another 150 and leaves the normal birds' kinds in ascending order
        // along the chain.
        Runner.Exec("tap Skill3/buttonObj");
        var kinds = Birds.Select(b => b.GetKind()).Where(UtilAlgorithm.IsNormalBird).ToList();
        Assert.Equal(kinds.OrderBy(k => k), kinds);
        Assert.Equal(1700, P.Gold);

        // With 100 gold, the first item can't be paid for: the gift gold shop opens and time
        // stops.
        P.Gold = 100;
        Runner.Exec("tap Skill1/buttonObj");
        Assert.True(Shown("GoldShop(Clone)/Gift"));
        Assert.Equal(0, Time.timeScale);
    }

    /// <summary>The fire blast (the bomb item) fires its 12 bullets all around the cannon.</summary>
    [Fact]
    public void FireBlast_BulletsFlyAllAround()
    {
        Play(8);
        Runner.Exec("tap Skill1/buttonObj");
        Runner.Wait(0.6f);
        Vector3 c = ShootPoint.Instance.transform.position;
        var dirs = UnityEngine.Object.FindObjectsOfType(typeof(FireBullet)).Select(b => ((FireBullet)b).transform.position - c).ToList();
        // Twelve bullets, five well left and five well right of the cannon, leave two within one
        // unit of its vertical line.
        Assert.Equal(12, dirs.Count);
        Assert.Equal(5, dirs.Count(d => d.x < -1));
        Assert.Equal(5, dirs.Count(d => d.x > 1));
    }

    [Fact]
    public void ItemSkillEffects_SkillFull_BombChange_BallBack_AddTime()
    {
        // On level 9, Skill2 fills all three stars, Skill3 makes 10 bomb birds, Skill4 pulls the
        // front back and Skill1 adds more than 14 seconds. Together they cost 900, leaving 1100
        // gold.
        Play(9);
        Runner.Exec("tap Skill2/buttonObj");
        Runner.Wait(1);
        Assert.All(new[] { "Star1", "Star2", "Star3" }, s => Assert.Equal(1, Fill(s)));
        Runner.Exec("tap Skill3/buttonObj");
        Runner.Wait(1);
        Assert.Equal(10, Birds.Count(b => b.Special == SpecialState.BOMB));
        float front = Birds[0].GetStep();
        Runner.Exec("tap Skill4/buttonObj");
        Runner.Wait(1);
        Assert.True(Birds[0].GetStep() < front);
        float left = GameStateController.Instance.GetLeftTime();
        Runner.Exec("tap Skill1/buttonObj");
        Assert.True(GameStateController.Instance.GetLeftTime() > left + 14);
        Assert.Equal(2000 - 300 - 300 - 200 - 100, P.Gold);
    }

    [Fact]
    public void J22_PauseStopsTheChain_ContinueResumes_ByButtonAndBackKey()
    {
        Play(8);
        // Pause moves the panel to its parent's origin and holds the front bird's step; Continue
        // lets it move again, and Escape must pause the same way.
        Runner.Exec("tap PauseButton");
        float front = Birds[0].GetStep();
        Runner.Wait(1);
        Assert.Equal(Vector3.zero, Runner.Named("PausePanel").transform.localPosition);
        Assert.Equal(front, Birds[0].GetStep());
        Runner.Exec("tap ContinueButton");
        Runner.Wait(1);
        Assert.True(Birds[0].GetStep() > front);

        Runner.Exec("key Escape");
        front = Birds[0].GetStep();
        Runner.Wait(1);
        Assert.Equal(front, Birds[0].GetStep());
        Runner.Exec("tap ContinueButton");
        Runner.Wait(1);
        Assert.True(Birds[0].GetStep() > front);
    }
}
