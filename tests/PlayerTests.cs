/*
 * Tests of the Player profile: stage and boss records with the star total, item and skill counts
 * around PlayerTool, and the fields that SaveData stores in PlayerPrefs, which a newly built
 * Player reads back after a reload.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PlayerTests
{
    /// <summary>
    /// Calls Player's non-public constructor through reflection, so the test gets its own instance
    /// instead of the shared Player.Instance.
    /// </summary>
    static Player NewPlayer() => (Player)Activator.CreateInstance(typeof(Player), true);

    [Fact]
    public void TotalStarsCountLevelsAndBosses()
    {
        Player p = NewPlayer();
        p.AddPlayerStage(1, new PlayerStage { StageId = 1, ChapterId = 1, Star = 3 });
        p.AddPlayerStage(1, new PlayerStage { StageId = 2, ChapterId = 1, Star = 1 });
        // A second record for stage 2 replaces the first: 3 + 2 + the boss's 2 gives the asserted
        // 7, where summing all four records would give 8.
        p.AddPlayerStage(1, new PlayerStage { StageId = 2, ChapterId = 1, Star = 2 });
        p.AddPlayerStage(10000, new PlayerStage { StageId = 10001, ChapterId = 10000, Star = 2 });
        Assert.Equal(7, p.GetTotalStar());
        Assert.Equal(2, p.GetPlayerBossStage(10001).Star);
        Assert.Null(p.GetPlayerStage(1, 3));
    }

    [Fact]
    public void SkillItemCountsAfterUse()
    {
        // PlayerTool's static calls take no player, so this test uses the shared instance and
        // empties its items and skills at the end.
        Player p = Player.Instance;
        p.SetPlayerItem(27, 2);
        p.AddGameSkill(Skill.BOMBCHANGE, -1);
        PlayerTool.UseAllSkillItem();
        Assert.Equal(1, p.GetPlayerItem(27).Amount);
        p.AddPlayerGameItem(27, 2);
        // 1 item left after the use, plus the 2 added, gives 3.
        Assert.Equal(3, p.GetGameSkillNum(Skill.BOMBCHANGE));
        Assert.Equal(27, PlayerTool.GetPlayerItemBySkill(Skill.BOMBCHANGE).ItemId);
        p.ClearPlayerItems();
        p.ClearSkills();
    }

    [Fact]
    public void PhoneDataSurvivesRestart()
    {
        Player p = NewPlayer();
        p.StarTime = new DateTime(2020, 5, 6);
        p.RandomStarItemList = new List<int> { 6, 8, 25 };
        p.SaveData();
        // Reloading drops anything held only in memory, so the new Player can only see what was
        // saved.
        PlayerPrefs.Reload();
        Player restarted = NewPlayer();
        Assert.Equal(p.StarTime, restarted.StarTime);
        Assert.Equal(new[] { 6, 8, 25 }, restarted.RandomStarItemList);
        // Saves empty values back so later tests do not start with this star time and list.
        p.StarTime = DateTime.MinValue;
        p.RandomStarItemList.Clear();
        p.SaveData();
    }
}
