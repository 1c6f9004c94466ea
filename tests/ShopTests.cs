/*
 * UI tests of the shop screens driven through Runner: each test logs a new device in by QQ with
 * Enter, taps or clicks named scene objects, and checks labels, gold, items and the last billing
 * call recorded in Phone.Calls. LogIn puts the shared Player.Instance, the network state and some
 * controller statics back before Runner.Start, so the tests can run one after another on one
 * player object. Payments end refused except where a test sets Phone.Billing to accept, so a pay
 * call with gold left at the starting 2000 is how a refusal shows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// J12, J13, J16, J17, J31: the gold shop, gift dialogs, buy module, gift packs and the payment results.
public class ShopTests : IDisposable
{
    /// <summary>
    /// Paths are built by concatenation, so Shop is "UIRoot/Camera/Panel/CenterAnchor/Shop/".
    /// </summary>
    internal const string Panel = "UIRoot/Camera/Panel/", Center = Panel + "CenterAnchor/", Shop = Center + "Shop/";
    internal static Player P => Player.Instance;
    /// <summary>
    /// Asserts the result of Runner.WaitUntil, so a condition it never sees fails the test.
    /// </summary>
    internal static void See(Func<bool> condition) => Assert.True(Runner.WaitUntil(condition));
    internal static bool Shown(string name) => Runner.Named(name) != null;
    internal static string Text(string path) => Runner.Named(path).GetComponent<UILabel>().text;
    internal static string Sprite(string path) => Runner.Named(path).GetComponent<UISprite>().spriteName;
    /// <summary>
    /// Tests compare the end of the most recent call with "pay(...)" to learn which goods were
    /// billed.
    /// </summary>
    internal static string LastCall => Phone.Calls.Last();
    /// <summary>
    /// Sets a private static field by reflection; the target is null because the field is static.
    /// </summary>
    static void Static(Type t, string field, object v) => t.GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, v);
    /// <summary>Dialogs left open keep the map locked (a static table): forget them after each test.</summary>
    internal static void Unlock() => ((IDictionary)typeof(LevelChooseController).GetField("forbidDic", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
    /// <summary>
    /// xUnit builds and disposes a new instance of this class for each test, so the lock table is
    /// cleared after every one.
    /// </summary>
    public void Dispose() => Unlock();

    /// <summary>A new phone logs in by QQ as a new player: the profile, the connections and the game's statics
    /// are reset as a fresh app would have them, and the tutorial level is behind it unless guideDone is false;
    /// "reset" and "started" add what a test class needs.</summary>
    internal static void LogIn(string name, Action reset = null, Action started = null, bool guideDone = true)
    {
        // A GUID in "N" form makes each login a new device, and its name also picks a new data
        // folder for Runner.Start.
        string device = name + "-" + Guid.NewGuid().ToString("N");
        // TutorialTests reads this variable back to relaunch the same device.
        Environment.SetEnvironmentVariable("DEVICE_ID", device);
        NetworkCommunicationMgr.INSTANCE.Clear();
        // P is the one shared Player, so fields an earlier test changed are set back before the
        // app starts.
        P.Init = false; P.PlatformId = null; P.synData = P.useDevice = false; P.Live = 0; P.LastLevel = 0; P.isMaxStage = false;
        P.PlayerCannonList.Clear();
        ((IDictionary)typeof(Player).GetField("stageDic", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(P)).Clear();
        LevelChooseController.LevelToOpen = 0;
        Unlock();
        Static(typeof(AndroidMMReceiver), "isStarted", false);
        // reset runs before Runner.Start and started after it; Enter uses started to clear
        // LuckyTime and StarTime once the app is running.
        reset?.Invoke();
        Runner.Start(Path.Combine(Path.GetTempPath(), device));
        started?.Invoke();
        // Waiting for EnterButton after the QQ tap confirms the login finished before the tutorial
        // record is sent.
        See(() => Shown("QQButton"));
        Runner.Exec("tap QQButton");
        See(() => Shown("EnterButton"));
        // Past the tutorial level: the end of that level tells the server so.
        if (guideDone) P.GetPlayerDao().DoneNewerGuide(P);
    }

    /// <summary>A new phone (new profile: 2000 gold, cannon 1) logs in by QQ, plays the given progress on the
    /// server, then enters the main scene.</summary>
    internal static void Enter(Action progress = null)
    {
        // Empties the play count, items and star list and clears StarGiftDialog's isOpened flag,
        // so each test starts with no gift already rolled or shown.
        LogIn("shop", () =>
        {
            P.PlayStageCount = 0; P.ClearPlayerItems(); P.RandomStarItemList.Clear();
            Static(typeof(StarGiftDialog), "isOpened", false);
        }, () => P.LuckyTime = P.StarTime = DateTime.MinValue);
        // progress runs after the login but before EnterButton, so server records it makes, such
        // as a stage won, are in place when the main scene opens.
        progress?.Invoke();
        Runner.Exec("tap EnterButton");
        See(() => Shown("LevelChooseController"));
        Runner.Frame();
    }

    /// <summary>Gold won in a round (a lost round: no stage record).</summary>
    internal static void Earn(int gold) => P.GetPlayerDao().EndGame(P, new Dictionary<string, object>
    {
        ["chapterId"] = -1, ["stageId"] = -1, ["star"] = 0, ["score"] = 0, ["gold"] = gold, ["stageGold"] = 0,
    });

    /// <summary>
    /// Sends OnClick directly to the object, so no screen position is needed.
    /// </summary>
    static void Click(GameObject button) => button.SendMessage("OnClick");
    /// <summary>
    /// Rows are taken in hierarchy order from GetComponentsInChildren, and row i's BuyButton child
    /// is clicked.
    /// </summary>
    static void BuyRow(int i) => Click(Runner.Named(Panel + "BuyModule").GetComponentsInChildren<ItemInfo>()[i].transform.Find("BuyButton").gameObject);
    const string Tabs = Panel + "BuyModule/titleMgr/";

    [Fact]
    public void J12_GoldShop_TeaserThenPacks_CashRefused()
    {
        Enter();
        Runner.Exec("tap GoldShopButton");
        // The gold shop opens on its Gift teaser with the Grid hidden; closing the teaser shows
        // the grid.
        Assert.True(Shown(Shop + "GoldShop/Gift"));
        Assert.False(Shown(Shop + "GoldShop/Grid"));
        Runner.Exec("tap " + Shop + "GoldShop/Gift/Button");
        Runner.Frame();
        Assert.EndsWith("pay(30000003)", LastCall);
        // Close appears only after a moment, so the test waits half a second before tapping it.
        Assert.False(Shown(Shop + "GoldShop/Close"));
        Runner.Wait(0.5f);
        Runner.Exec("tap " + Shop + "GoldShop/Close");
        Runner.Wait(0.5f);
        var rows = Runner.Named(Shop + "GoldShop/Grid").GetComponentsInChildren<GoldShopItem>();
        // Each row joins its Name, PriceLabel and Tag sprite, in grid order.
        Assert.Equal("金币大礼包 ￥6 tag-hot|一袋金币 ￥1 tag-cuxiao|一箱金币 ￥3 tag-cuxiao", string.Join("|", rows.Select(r =>
            r.transform.Find("Name").GetComponent<UILabel>().text + " " + r.transform.Find("PriceLabel").GetComponent<UILabel>().text + " " + r.transform.Find("Tag").GetComponent<UISprite>().spriteName)));
        Click(rows[1].transform.Find("Button").gameObject);
        Runner.Frame();
        // The refused payment leaves gold at 2000 and shows no BonusDialog.
        Assert.EndsWith("pay(30000011)", LastCall);
        Assert.Equal(2000, P.Gold);
        Assert.False(Shown(Center + "BonusDialog"));
        // This second Close removes the whole GoldShop, not just the teaser.
        Runner.Exec("tap " + Shop + "GoldShop/Close");
        Runner.Wait(0.5f);
        Assert.False(Shown(Shop + "GoldShop"));
    }

    [Fact]
    public void J13_NewPlayerAndOverflowGifts_CashRefused()
    {
        Enter();
        Runner.Exec("tap NewGiftButton");
        Assert.True(Shown(Shop + "BuyGiftDialog/newGift"));
        Runner.Exec("tap " + Shop + "BuyGiftDialog/InnerFrame/BuyButton");
        Assert.EndsWith("pay(30000044)", LastCall);
        Runner.Exec("tap OverflowGiftButton");
        Assert.True(Shown(Shop + "BuyGiftDialog/overflowGift"));
        // Each button shows its own child of BuyGiftDialog, and only one of them at a time.
        Assert.False(Shown(Shop + "BuyGiftDialog/newGift"));
        Runner.Exec("tap " + Shop + "BuyGiftDialog/InnerFrame/BuyButton");
        Runner.Frame();
        Assert.EndsWith("pay(30000045)", LastCall);
        Assert.Equal(2000, P.Gold);
        // After two refused payments the player has neither gold nor items added.
        Assert.Empty(P.GetPlayerItemDic());
        Runner.Exec("tap NewGiftButton");
        Assert.True(Shown(Shop + "BuyGiftDialog/newGift"));
        Runner.Exec("tap Button-Back");
        Assert.False(Shown(Shop + "BuyGiftDialog"));
    }

    [Fact]
    public void J13_MysteryGiftAndPacks_BoughtInGold_ShortOpensGoldShop()
    {
        // With LastLevel 1 and a play count of 5 set before entering, the mystery gift opens by
        // itself after a second, with no tap.
        Enter(() => { P.LastLevel = 1; P.PlayStageCount = 5; });
        Runner.Wait(1);
        Assert.True(Shown(Shop + "BuyGiftDialog/mistGift"));
        int price = int.Parse(Text(Shop + "BuyGiftDialog/nowPrice"));
        // The price decides the item granted: 800 gives item 22 and 1200 gives item 25, each
        // twice, as "X 2" shows.
        Assert.Contains(price, new[] { 800, 1200 });
        Assert.Equal("X 2", Text(Shop + "BuyGiftDialog/mistNum1"));
        Runner.Exec("tap " + Shop + "BuyGiftDialog/InnerFrame/BuyButton");
        Assert.Equal(2000 - price, P.Gold);
        Assert.Equal("神秘礼包 x1", Text(Center + "BonusDialog/label"));
        Assert.Equal(2, P.GetPlayerItem(price == 800 ? 22 : 25).Amount);
        Assert.False(Shown(Shop + "BuyGiftDialog"));

        Runner.Exec("tap NewGiftButton");
        Runner.Exec("tap " + Shop + "BuyGiftDialog/InnerFrame/Pack1");
        // Pack1 costs 500 gold: 2000 - price - 500, so 700 when the price is 800.
        Assert.Equal(1500 - price, P.Gold);
        // The gold label is checked only after one frame.
        Runner.Frame();
        Assert.Equal((1500 - price).ToString(), Text(Panel + "TRAnchor/GoldInfos/label"));
        Assert.Equal("小礼包 x1", Text(Center + "BonusDialog/label"));
        Assert.Equal(1, P.GetPlayerItem(21).Amount);
        Runner.Exec("tap NewGiftButton");
        // Pack3 costs more than the gold left, so gold stays the same and the gold shop opens on
        // its teaser instead.
        Runner.Exec("tap " + Shop + "BuyGiftDialog/InnerFrame/Pack3");
        Assert.Equal(1500 - price, P.Gold);
        Assert.True(Shown(Shop + "GoldShop/Gift"));
    }

    [Fact]
    public void J13_LuckyGift_OfferedOnceADay()
    {
        Enter();
        Runner.Exec("tap LuckyGiftButton");
        Assert.Equal("item_gold skill_bomb skill_frozen", string.Join(" ", Enumerable.Range(1, 3).Select(i => Sprite(Shop + "LuckyGiftDialog/itemSprite" + i))));
        Runner.Exec("tap " + Shop + "LuckyGiftDialog/Body/BuyButton");
        Assert.EndsWith("pay(30000063)", LastCall);
        int calls = Phone.Calls.Count;
        Runner.Exec("tap " + Shop + "LuckyGiftDialog/Body/BuyButton");
        // A second tap makes no new pay call: the offer is used up for the day once LuckyTime is
        // set to today, even though that payment was refused.
        Assert.Equal(calls, Phone.Calls.Count);
        Assert.Equal(DateTime.Today, P.LuckyTime.Date);
        // Reloading the main scene hides the lucky gift button and shows the star gift button.
        Runner.Exec("scene mainScene");
        Runner.Frame();
        Assert.False(Shown("LuckyGiftButton"));
        Assert.True(Shown("StarGiftButton"));
    }

    [Fact]
    public void J13_StarGift_ThreeItemsRolledOnceADay_KeptOverARestart()
    {
        Enter();
        Runner.Exec("tap StarGiftButton");
        // Copies the list so later changes to the player cannot alter what is compared.
        var items = P.RandomStarItemList.ToList();
        // Intersect yields distinct values, so a count of 3 means three different ids, all from
        // the set of four.
        Assert.Equal(3, items.Distinct().Intersect(new[] { 6, 8, 25, 28 }).Count());
        string Shows() => string.Join(" ", Enumerable.Range(1, 3).Select(i => Sprite(Shop + "StarGiftDialog/Body/itemSprite" + i)));
        string shown = Shows();
        // The slot sprites follow the list order, one item Img per slot.
        Assert.Equal(string.Join(" ", items.Select(i => ResourcesMgr.Instance.GetItem(i).Img)), shown);
        Assert.StartsWith("【", Text(Shop + "StarGiftDialog/Body/nameLabel"));
        Runner.Exec("tap " + Shop + "StarGiftDialog/Body/BuyButton");
        Assert.EndsWith("pay(30000064)", LastCall);

        // A Player built from saved data has the same list, which is how a restart keeps the roll.
        Assert.Equal(items, ((Player)Activator.CreateInstance(typeof(Player), true)).RandomStarItemList);
        Runner.Exec("scene mainScene");
        Runner.Exec("tap StarGiftButton");
        // Opening the dialog again shows the same sprites, so nothing is rolled a second time.
        Assert.Equal(shown, Shows());
    }

    [Fact]
    public void J13_LocalButtonMgr_OpensTheStarGiftForAReturningPlayerOnly()
    {
        // A new player with no progress sees no star gift after a second.
        Enter();
        Runner.Wait(1);
        Assert.False(Shown(Shop + "StarGiftDialog"));
        // A second new device records a stage-1 win before entering, and for that player the
        // dialog opens by itself.
        Enter(() => P.GetPlayerDao().EndGame(P, new Dictionary<string, object>
        {
            ["chapterId"] = 1, ["stageId"] = 1, ["star"] = 1, ["score"] = 1000, ["gold"] = 0, ["stageGold"] = 0,
        }));
        Runner.Wait(1);
        Assert.True(Shown(Shop + "StarGiftDialog"));
    }

    [Fact]
    public void J16_BuyModule_FromTheCounters_TabsListGoods_SecondRowBought_CashRefused_BackToMap()
    {
        Enter();
        // The diamond counter opens BuyModule on the diamond tab; each row string joins amount and
        // price.
        Runner.Exec("tap DiamondInfos");
        string Rows() => string.Join("|", Runner.Named(Panel + "BuyModule").GetComponentsInChildren<ItemInfo>().Select(r => r.amountLabel.text + " " + r.priceLabel.text));
        Assert.Equal("X 20 2|X 66 6", Rows());
        Runner.Exec("tap goldButton");
        Assert.Equal("X 8000 6|X 1000 1|X 3300 3", Rows());
        // choiceBackground marks the selected tab and is hidden on the others.
        Assert.True(Shown(Tabs + "goldButton/choiceBackground"));
        Runner.Exec("tap diamondButton");
        Assert.False(Shown(Tabs + "goldButton/choiceBackground"));
        BuyRow(0);
        // Load shows while the payment runs and is gone a frame later, after the refusal; diamonds
        // stay at 0.
        Assert.True(Shown(Center + "Load"));
        Runner.Frame();
        Assert.EndsWith("pay(30000021)", LastCall);
        Assert.False(Shown(Center + "Load"));
        Assert.Equal(0, P.Diamond);

        Runner.Exec("tap liveButton");
        Assert.Equal("X 1 5|X 1 500", Rows());
        Runner.Exec("tap 520 480"); // the second row's buy button
        See(() => Shown(Center + "FeedbackDialog"));
        Assert.Equal("购买成功: 体力 x1", Text(Center + "FeedbackDialog/label"));
        // The second live row costs 500 gold: 2000 - 500 = 1500, in both the player and the label.
        Assert.Equal(1500, P.Gold);
        Assert.Equal("1500", Text(Panel + "TRAnchor/GoldInfos/label"));
        Runner.Exec("tap BuyModule/BackButton");
        Assert.False(Shown(Panel + "BuyModule"));
    }

    [Fact]
    public void J16_BuyModule_DiamondsShort_ServerMessageThenDiamondList()
    {
        Enter();
        // The live counter opens BuyModule on the live tab; with 0 diamonds, the first row (price
        // 5) is refused by the server.
        Runner.Exec("tap LiveInfos");
        BuyRow(0);
        See(() => Shown(Center + "Dialog"));
        Assert.Equal("钻石不足", Text(Center + "Dialog/label"));
        Runner.Exec("tap OKButton");
        // After OK the module switches to the diamond tab with its two rows, and no feedback
        // dialog shows.
        Assert.Equal(2, Runner.Named(Panel + "BuyModule").GetComponentsInChildren<ItemInfo>().Length);
        Assert.True(Shown(Tabs + "diamondButton/choiceBackground"));
        Assert.False(Shown(Center + "FeedbackDialog"));
    }

    [Fact]
    public void J17_GiftPacks_BoughtInGold_ShowContents_ThenTheGoldList()
    {
        Enter();
        Runner.Exec("tap GiftShopButton");
        var rows = Runner.Named(Center + "ItemGiftInfoMgr/grid").GetComponentsInChildren<ItemGiftInfo>();
        // Each gift row joins name, price, previous price and sprite.
        Assert.Equal("小礼包 500 600 gift38|中礼包 1000 1300 gift39|大礼包 2000 2800 gift40",
            string.Join("|", rows.Select(r => r.nameLabel.text + " " + r.priceLabel.text + " " + r.prePriceLabel.text + " " + r.itemSprite.spriteName)));
        // The first clone is the small pack: 500 gold takes 2000 to 1500, the bonus lists its
        // contents and item 22 reaches 1.
        Runner.Exec("tap " + Center + "ItemGiftInfoMgr/grid/itemGiftInfo(Clone)");
        Assert.Equal("冰冻 x1\n火焰爆破 x1", Text(Center + "BonusDialog/label"));
        Assert.Equal(1500, P.Gold);
        Runner.Frame();
        Assert.Equal("1500", Text(Panel + "TRAnchor/GoldInfos/label"));
        Assert.Equal("1500", Text(Center + "ItemGiftInfoMgr/goldAmountLabel"));
        Assert.Equal(1, P.GetPlayerItem(22).Amount);

        // GoldButton opens GoldItemMgr; the short wait lets its grid fill.
        Runner.Exec("tap " + Center + "ItemGiftInfoMgr/GoldButton");
        Runner.Wait(0.1f);
        var golds = Runner.Named(Center + "GoldItemMgr/grid").GetComponentsInChildren<GoldItem>();
        Assert.Equal("8000 ￥6|1000 ￥1|3300 ￥3", string.Join("|", golds.Select(g => g.goodNumberLabel.text + " " + g.priceLabel.text)));
        // The third gold row is paid in cash and refused, so gold stays at 1500.
        Click(golds[2].gameObject);
        Runner.Frame();
        Assert.EndsWith("pay(30000012)", LastCall);
        Assert.Equal(1500, P.Gold);
    }

    [Fact]
    public void J31_BuyFail_ResumesTheReviveCountdownOnly()
    {
        Enter();
        // Counts "TimeContinue" messages: a refused purchase of goods 33 sends one and goods 11
        // sends none, so the count stays at 1.
        int resumed = 0;
        Callback resume = () => resumed++;
        Messenger.AddListener("TimeContinue", resume);
        try
        {
            AndroidPurchaseController.Instance.PurchaseUseCash(ResourcesMgr.Instance.GetGoods(33), null);
            Runner.Frame();
            Assert.Equal(1, resumed);
            AndroidPurchaseController.Instance.PurchaseUseCash(ResourcesMgr.Instance.GetGoods(11), null);
            Runner.Frame();
            Assert.Equal(1, resumed);
        }
        finally { Messenger.RemoveListener("TimeContinue", resume); }
    }

    [Fact]
    public void J31_BuySucc_PaidGoldPack_GrantsAndClosesTheGoldShop()
    {
        Enter();
        Runner.Exec("tap GoldShopButton");
        Runner.Wait(0.5f);
        Runner.Exec("tap " + Shop + "GoldShop/Close");
        Runner.Wait(0.5f);
        // Billing accepts for this one click; the finally block puts refusal back for the tests
        // that follow.
        Phone.Billing = _ => true;
        try
        {
            Click(Runner.Named(Shop + "GoldShop/Grid").GetComponentsInChildren<GoldShopItem>()[1].transform.Find("Button").gameObject);
            Runner.Frame();
        }
        finally { Phone.Billing = _ => false; }
        // The second row is the 1000-gold pack: 2000 + 1000 = 3000, and the shop closes after the
        // grant.
        Assert.Equal(3000, P.Gold);
        Assert.Equal("金币 x1000", Text(Center + "BonusDialog/label"));
        Assert.False(Shown(Shop + "GoldShop"));
    }
}
