using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// J29: the lessons of levels 1-7 and the tutorial level (-2).
public class TutorialTests
{
    static List<Monster> Birds => MonsterListMgr.Instance.GetMyList();
    static string Talk => Runner.Named("Talking")?.GetComponentInChildren<UILabel>().text;
    static bool Shown(string name) => Runner.Named(name) != null;
    static bool CannonFree => Runner.Named("ShootPoint").GetComponent<FingerUpDetector>().enabled;

    /// <summary>Plays a lesson from its first bubble: an int aims at that bird, a Vector3 at that point, a name taps it,
    /// "" taps anywhere; before each aimed or named act a shot elsewhere is refused. Ends with the cannon handed back.</summary>
    static void Lesson(int level, string first, params object[] acts)
    {
        PlayTests.Play(level);
        Assert.True(Runner.WaitUntil(() => Talk == first));
        Assert.False(CannonFree);
        foreach (var a in acts)
        {
            string talk = Talk;
            if (!"".Equals(a))
            {
                int count = Birds.Count;
                PlayTests.Shoot(new Vector3(-400, -300, 0));
                Runner.Wait(1);
                Assert.Equal(talk, Talk);
                Assert.Equal(count, Birds.Count);
            }
            if (a is int i)
            {
                Assert.True(Shown("HandMover"));
                Assert.Contains(Birds, b => b.spr.color.Equals(Color.gray));
                PlayTests.Shoot(LevelMgr.Instance.GetPosByStep(Birds[i].GetStep() - 10, 0));
            }
            else if (a is Vector3 v) PlayTests.Shoot(v);
            else if ("".Equals(a)) { Runner.Exec("down 320 600"); Runner.Exec("up 320 600"); }
            else Runner.Exec("tap " + a);
            Runner.Wait(0.5f);
            Assert.NotEqual(talk, Talk);
            Runner.Wait(2.5f);
        }
        Runner.Wait(3);
        Assert.False(Shown("Talking"));
        Assert.False(Shown("HandMover"));
        Assert.True(CannonFree);
        Assert.DoesNotContain(Birds, b => b.spr.color.Equals(Color.gray));
        // Every bird out is in the chain, or loaded in the cannon (two balls).
        Assert.Equal(Birds.Count + 2, UnityEngine.Object.FindObjectsOfType(typeof(Monster)).Length);
    }

    [Fact]
    public void J29_Level1_ShootToClear() => Lesson(1, "欢迎来到星星祖玛,让我来引导您进行游戏吧!", "", 0, 1, 4);

    [Fact]
    public void J29_Level2_SwapBalls() => Lesson(2, "点击角色的中心，可以切换小球哦~", "cannon", 0, "cannon", 4);

    [Fact]
    public void J29_Level3_ComboThenCannonSkill() => Lesson(3, "发射一个小球造成多次消除,就是传说中的连消！", "", 10, "", "SkillShower", 3);

    [Fact]
    public void J29_Level4_Bombs() => Lesson(4, "小怪物来捣乱了,让我们一起消灭它吧!", "", 5);

    [Fact]
    public void J29_Level5_SkillPickUp()
    {
        Lesson(5, "消除小球或使用道具可以在地图上生成技能。", "", new Vector3(300, -100, 0));
        Assert.False(Shown("SkillBonus"));
    }

    [Fact]
    public void J29_Level6_Monsters() => Lesson(6, "小怪兽们又出来捣乱拉，把他们都赶跑吧！", "", 7);

    [Fact]
    public void J29_Level7_FreeItemOnce()
    {
        Lesson(7, "我们来尝试使用技能吧！（本次免费）", "Skill1/buttonObj");
        Assert.Equal(3, SkillBonusMgr.Instance.GetNumBonus());
        Assert.Equal(0, Player.Instance.GetGameSkillNum(Skill.RANDOMSKILL));
        Runner.Exec("tap PauseButton");
        Runner.Exec("tap RestartButton");
        Runner.Wait(8);
        Assert.Equal("", Talk);
        Assert.True(CannonFree);
        Assert.Equal(0, Player.Instance.GetGameSkillNum(Skill.RANDOMSKILL));
    }

    static string Mission => Runner.Named("missionText").GetComponent<UILabel>().text;

    /// <summary>A shot at the nearest bird of the loaded ball's colour.</summary>
    static void ShootSame() => PlayTests.Shoot(Birds.Where(b => b.GetKind() == ShootPoint.Instance.GetNowKind())
        .OrderBy(b => Vector3.Distance(b.transform.position, ShootPoint.Instance.transform.position)).First().transform.position);

    /// <summary>A new player's first entry plays the tutorial level; its end is told to the server, so the same
    /// player's next login enters the main scene.</summary>
    [Fact]
    public void J29_TutorialLevel_FirstEntry_WavesToThePanel_NextLoginToTheMainScene()
    {
        ShopTests.LogIn("tutorial", guideDone: false);
        Runner.Exec("tap EnterButton");
        Assert.True(Runner.WaitUntil(() => Application.loadedLevelName == "-2" && TutorialMgr.Step == 1));
        Assert.Equal("点击屏幕发射小球,三个同色小球相连就会消除", Mission);
        Assert.False(Shown("Skill1"));
        ShootSame();
        Assert.True(Runner.WaitUntil(() => TutorialMgr.Step == 4));
        Assert.Equal(10, Birds.Count(b => b.GetKind() > 0));
        Runner.Exec("tap cannon");
        Assert.Equal("换好了,发射吧!", Mission);
        ShootSame();
        Runner.Wait(1);
        ShootSame();
        Assert.True(Runner.WaitUntil(() => TutorialMgr.Step == 8));
        Assert.Equal("小球快到终点了,快使用火焰爆破!", Mission);
        int gold = Player.Instance.Gold;
        Runner.Exec("tap Skill1/buttonObj");
        Assert.True(Runner.WaitUntil(() => TutorialMgr.Step == 10));
        Assert.Empty(Birds);
        Assert.Equal(gold, Player.Instance.Gold);
        Assert.True(Runner.WaitUntil(() => Shown("TutorialPanel")));
        Runner.Exec("tap MenuButton");
        Assert.True(Runner.WaitUntil(() => Application.loadedLevelName == "MainScene" && Shown("LevelChooseController")));
        // The phone restarted: the server's record takes the same player to the main scene.
        LoginTests.Launch(Environment.GetEnvironmentVariable("DEVICE_ID"));
        LoginTests.QQLogin();
        Runner.Exec("tap EnterButton");
        Assert.True(Runner.WaitUntil(() => Application.loadedLevelName == "mainScene"));
    }

    /// <summary>Endless: the first full cannon bar shows the skill hint, which holds the chain until the skill is used;
    /// after a restart it is not shown again.</summary>
    [Fact]
    public void SkillHint_OncePerPlayer()
    {
        ShopTests.Enter();
        Runner.Exec("tap EndlessButton");
        Runner.Exec("tap StartButton");
        Assert.True(Runner.WaitUntil(() => Application.loadedLevelName == "-1"));
        Runner.Wait(3);
        ShootPoint.Instance.AddSkillProg(200);
        Assert.Equal("每个角色都有一个专属技能哦!能量积满后就可以使用了呢!", Runner.Named("talkText").GetComponent<UILabel>().text);
        Runner.Exec("down 320 600");
        Runner.Exec("up 320 600");
        Assert.True(TalkingPanel.IsShowing);
        Assert.True(MonsterListMgr.Instance.IsFrozen());
        Runner.Exec("tap SkillShower");
        Assert.False(TalkingPanel.IsShowing);
        Assert.False(MonsterListMgr.Instance.IsFrozen());
        Assert.Equal(14, ShootPoint.Instance.GetNowKind());
        var chain = MonsterListMgr.Instance;
        Runner.Exec("tap PauseButton");
        Runner.Exec("tap RestartButton");
        Runner.Wait(8);
        Assert.NotSame(chain, MonsterListMgr.Instance);
        ShootPoint.Instance.AddSkillProg(200);
        Assert.False(TalkingPanel.IsShowing);
    }
}
