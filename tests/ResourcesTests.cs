/*
 * Checks the tables loaded by ResourcesMgr.Instance: the waves of one stage, repeated weighted
 * draws on every wave of a list of stages, and that ids used by the game resolve to goods, items,
 * gifts and cannon levels.
 */
using System.Collections.Generic;
using Xunit;

public class ResourcesTests
{
    /// <summary>
    /// Each entry is "chapterId,stageId", split and parsed below; the list covers normal chapters,
    /// chapter 10000 and chapter -1.
    /// </summary>
    static readonly string[] Stages = { "1,1", "1,5", "1,8", "2,12", "2,16", "10000,10001", "10000,10002", "-1,1" };

    [Fact]
    public void LevelWavesDrawFromShippedTables()
    {
        Stage stage = ResourcesMgr.Instance.GetStage(1, 5);
        Assert.Equal(3, stage.GetWaveList().Count);
        foreach (Wave wave in stage.GetWaveList())
        {
            Assert.Equal(45, wave.GetSameProb().Prob);
            Assert.Equal(3, wave.GetAppearTime());
            Assert.Contains(wave.BuffAppearRuleList, r => r.BuffId == 6 && r.Scope > 0);
        }
        Assert.Equal(10, ResourcesMgr.Instance.GetGoldStage(5).Gold);
    }

    // MonsterCreator dereferences the drawn SameProb and needs two distinct one-digit kinds to alternate.
    [Fact]
    public void EveryWeightedWaveDrawSucceeds()
    {
        foreach (string key in Stages)
        {
            string[] k = key.Split(',');
            Stage stage = ResourcesMgr.Instance.GetStage(int.Parse(k[0]), int.Parse(k[1]));
            foreach (Wave wave in stage.GetWaveList())
            {
                // A wave's own element list wins when it has entries; otherwise the stage's list
                // is used.
                List<string> kinds = wave.ElementList.Count > 0 ? wave.ElementList : stage.GetElementList();
                // At least two kinds, and a HashSet of the same size proves none repeats; the key
                // is the failure message, so the failing stage is named.
                Assert.True(kinds.Count >= 2 && new HashSet<string>(kinds).Count == kinds.Count, key);
                // Draws are random, so 50 tries per wave are made; each must return a SameProb and
                // a positive appear time.
                for (int i = 0; i < 50; i++)
                {
                    Assert.NotNull(wave.GetSameProb());
                    Assert.True(wave.GetAppearTime() > 0, key);
                }
            }
        }
    }

    [Fact]
    public void IdsNamedInCodeExist()
    {
        ResourcesMgr r = ResourcesMgr.Instance;
        foreach (int id in new[] { 3, 33, 43, 44, 45, 51, 52, 53, 55, 56, 57, 63, 64 })
            Assert.NotNull(r.GetGoods(id));
        // Every goods row must point to an existing item.
        foreach (Goods g in r.GoodsList)
            Assert.NotNull(r.GetItem(g.ItemId));
        Assert.Equal(17, r.GetItem(9).SkillId);
        Assert.Equal(3, r.GetItemGiftByItemId(33).ItemDic.Count);
        Assert.Equal(3, r.GoodsList.FindAll(g => g.ItemType == ItemType.Gold && g.ShowInShop).Count);
        foreach (Cannon c in r.CannonList)
            for (int l = 1; l <= c.MaxLevel; l++)
                Assert.True(c.GetCannonLevels()[l].GetSkillValueDic().ContainsKey(11));
    }
}
