/*
 * Drives the cannon screens through taps on the running game: the role shop with its pages, gold
 * buying and equipping, the cannon module scene with upgrades and browsing, the bag, the daily
 * reward cells and the sound switches. Setup and lookup helpers (Enter, Earn, Shown, Text, Sprite,
 * LastCall and the Shop, Panel and Center paths) come from ShopTests. Gold in these tests starts
 * at 2000, so Earn amounts are chosen to cover the prices being tested. The cards found by Page
 * are read again after taps, so their labels and frames must update in place.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static ShopTests;

// J14, J15, J18, J19: the role shop, the cannon module, the bag, the cannon list scene, daily rewards, sound flags.
public class CannonTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new instance for each test and disposes it afterwards, so ShopTests' Unlock
    /// runs after every test here.
    /// </summary>
    public void Dispose() => Unlock();
    const string Role = Shop + "RoleShop/", Module = Panel + "CannonModule/", Head = "UIRoot/LevelChooseMap/LevelChooseController/Buttons/UI/HeadSprite/headSprite";
    static RoleObj[] Page(int n) => Runner.Named(Role + "RoleObjMgr/Grid/RoleObjCollection" + n).GetComponentsInChildren<RoleObj>();
    static string Card(RoleObj c, string child) => c.transform.Find(child).GetComponent<UILabel>().text;
    /// <summary>
    /// The active ChoiceFrame marks the card of the cannon that is equipped.
    /// </summary>
    static bool Framed(RoleObj c) => c.transform.Find("Background/ChoiceFrame").gameObject.activeSelf;

    static void OpenRoleShop()
    {
        Runner.Exec("tap RoleShopButton");
        // The shop opens with an animation, so the checks wait half a second before reading its
        // cards.
        Runner.Wait(0.5f);
    }

    [Fact]
    public void J14_RoleShop_PagesByArrows_BuyWithGold_EquipOwned()
    {
        Enter(() => Earn(4000));
        OpenRoleShop();
        var cards = Page(1);
        Assert.Equal("蓝鸟号 火焰号 冰霜号", string.Join(" ", cards.Select(c => Card(c, "NameLabel"))));
        // The owned first cannon shows a progress bar and no buy button.
        Assert.Equal(0.3f, cards[0].transform.Find("Progress Bar").GetComponent<UIProgressBar>().value);
        Assert.True(Framed(cards[0]));
        Assert.False(cards[0].transform.Find("Button").gameObject.activeSelf);
        Assert.Equal("5000", Card(cards[1], "Button/PriceLabel"));
        // On the first page the left arrow is hidden; on the last page the right arrow is hidden.
        Assert.False(Shown(Role + "Keys/LeftButton"));
        Runner.Exec("tap RightButton");
        Assert.Equal("彩虹号", Card(Page(2)[0], "NameLabel"));
        // The first card on page two is paid for with cash, which the cash sprite on its button
        // shows.
        Assert.True(Page(2)[0].transform.Find("Button/CashSprite").gameObject.activeSelf);
        Assert.True(Shown(Role + "Keys/LeftButton"));
        Assert.False(Shown(Role + "Keys/RightButton"));
        Runner.Exec("tap LeftButton");
        Assert.True(Shown(Role + "Keys/RightButton"));

        // This position hits the second card's buy button. 6000 gold (2000 plus 4000 earned) minus
        // the 5000 price leaves 1000, and the cannon bought is equipped at once.
        Runner.Exec("tap 320 480");
        Assert.Equal(1000, P.Gold);
        Assert.NotNull(P.GetPlayerCannon(2));
        Assert.Equal(2, P.CurCannonId);
        Assert.True(Framed(cards[1]));
        Assert.False(Framed(cards[0]));
        // This position hits the first card, which is owned, so the tap only equips it again.
        Runner.Exec("tap 320 730");
        Assert.Equal(1, P.CurCannonId);
        Assert.True(Framed(cards[0]));
        // The shop button and the map's head sprite both follow the equipped cannon.
        Assert.Equal("btn_cannon_1", Sprite(Panel + "BRAnchor/RoleShopButton/Background"));
        Assert.Equal("btn_cannon_1", Sprite(Head));
        Runner.Exec("tap 320 480");
        Assert.Equal("btn_cannon_2", Sprite(Head));
        Runner.Exec("tap " + Role + "Close");
        Runner.Wait(0.5f);
        Assert.False(Shown(Shop + "RoleShop"));
    }

    [Fact]
    public void J14_RoleShop_ShortOfGold_OpensTheGoldShop()
    {
        Enter();
        OpenRoleShop();
        // This position hits the third card. With 2000 gold it can't be bought: the gold stays the
        // same, the role shop closes and the gold shop's gift page opens in its place.
        Runner.Exec("tap 320 230");
        Assert.Null(P.GetPlayerCannon(3));
        Assert.Equal(2000, P.Gold);
        Assert.False(Shown(Shop + "RoleShop"));
        Assert.True(Shown(Shop + "GoldShop/Gift"));
    }

    [Fact]
    public void J14_RoleShop_CashCannon_RefusedByBilling()
    {
        Enter();
        OpenRoleShop();
        Runner.Exec("tap RightButton");
        // On page two this position hits the cash card. The billing call it makes is refused, so
        // no cannon is added and the equipped one stays the same.
        Runner.Exec("tap 320 730");
        Runner.Frame();
        Assert.EndsWith("pay(30000084)", LastCall);
        Assert.Null(P.GetPlayerCannon(4));
        Assert.Equal(1, P.CurCannonId);
    }

    static string CannonName => Text(Module + "cannonInfo/cannonNameLabel");
    static string Price => Text(Module + "buyButton/priceLabel");

    [Fact]
    public void J15_J19_HouseButton_CannonModule_BrowseBuyUpgrade()
    {
        Enter(() => Earn(7000));
        Runner.Exec("tap HouseButton");
        See(() => Application.loadedLevelName == "CannonListSence");
        // The scene the module was opened from is stored so the back button can return to it.
        Assert.Equal("mainScene", P.LastSceneName);
        Runner.Frame();
        // 2000 plus 7000 earned gives 9000 gold here. The owned first cannon starts at level 1
        // with an upgrade button priced 500.
        Assert.Equal("蓝鸟号 LV.1 font-levelup 500", CannonName + " " + Text(Module + "cannonSkillInfo/levelLabel") + " " + Sprite(Module + "buyButton/fontSprite") + " " + Price);
        Assert.Equal("point-choice", Sprite(Module + "cannonChoicePoints/grid/point-1"));
        for (int i = 0; i < 3; i++) Runner.Exec("tap buyButton");
        // Three upgrades take the cannon from level 1 to level 4 and leave 5500 gold, so together
        // they cost 3500.
        Assert.Equal("LV.4 45% 50% 4000", Text(Module + "cannonSkillInfo/levelLabel") + " " + Text(Module + "cannonSkillInfo/value3") + " " + Text(Module + "cannonSkillInfo/nextValue3") + " " + Price);
        // The slider shows the current value against the next one: 45% over 50% is 0.9.
        Assert.Equal(0.9f, Runner.Named(Module + "cannonSkillInfo/value3Slider").GetComponent<UISlider>().value, 3);
        Assert.Equal(4, P.GetPlayerCannon(1).Level);
        Assert.Equal("5500", Text(Module + "goldInfo/label"));

        Runner.Exec("tap rightButton");
        Assert.Equal("火焰号 font-buy-pink 5000", CannonName + " " + Sprite(Module + "buyButton/fontSprite") + " " + Price);
        Assert.Equal("point-choice", Sprite(Module + "cannonChoicePoints/grid/point-2"));
        // A drag of -200 moves on to the next cannon, and a drag of +200 moves back.
        Runner.Exec("drag 320 480 -200 0");
        Assert.Equal("冰霜号", CannonName);
        Runner.Exec("drag 320 480 200 0");
        Assert.Equal("火焰号", CannonName);
        Runner.Exec("tap buyButton");
        // 5500 minus the 5000 price leaves 500. After buying, the button turns into an upgrade
        // priced 750.
        Assert.Equal(500, P.Gold);
        Assert.Equal(2, P.CurCannonId);
        Assert.Equal("font-levelup 750", Sprite(Module + "buyButton/fontSprite") + " " + Price);
        Runner.Exec("tap leftButton");
        Assert.Equal("蓝鸟号", CannonName);
        // On the first cannon the left button is hidden.
        Assert.False(Shown(Module + "leftButton"));
        Runner.Exec("tap backButton");
        See(() => Application.loadedLevelName == "mainScene");
    }

    [Fact]
    public void J15_CannonModule_OpensOnTheEquippedCannon_PastOwnedOnes()
    {
        Enter(() => Earn(13000));
        OpenRoleShop();
        // 15000 gold buys the second cannon (5000) and then the third. Each purchase equips the
        // cannon bought, so the module must open on the third cannon, not on the first owned one.
        Runner.Exec("tap 320 480");
        Runner.Exec("tap 320 230");
        Runner.Exec("tap " + Role + "Close");
        Runner.Wait(0.5f);
        Runner.Exec("tap HouseButton");
        See(() => Application.loadedLevelName == "CannonListSence");
        Runner.Frame();
        Assert.Equal("冰霜号 3", CannonName + " " + P.CurCannonId);
    }

    [Fact]
    public void J15_CannonModule_Refused_ServerMessageThenGoldList()
    {
        Enter();
        Runner.Exec("tap HouseButton");
        See(() => Application.loadedLevelName == "CannonListSence");
        Runner.Frame();
        Runner.Exec("tap rightButton");
        Runner.Exec("tap buyButton");
        // With 2000 gold the purchase is refused. The refusal shows as a dialog with the server's
        // message, and no cannon is added.
        Assert.Equal("金币不足", Text(Center + "Dialog/label"));
        Assert.Null(P.GetPlayerCannon(2));
        Runner.Exec("tap OKButton");
        Runner.Wait(0.1f);
        // Confirming the dialog opens the gold list, which holds three items.
        Assert.Equal(3, Runner.Named(Center + "GoldItemMgr/grid").GetComponentsInChildren<GoldItem>().Length);
    }

    [Fact]
    public void J18_Bag_OwnedItemsInSlots_TapShowsDetails()
    {
        Enter(() => { P.GetPlayerDao().BuyGoods(P, ResourcesMgr.Instance.GetGoods(72)); P.GetPlayerDao().BuyGoods(P, ResourcesMgr.Instance.GetGoods(71)); });
        Runner.Exec("tap BagButton");
        var slots = Runner.Named(Center + "BagMgr/grid").GetComponentsInChildren<Prop>();
        // The bag always lays out 16 slots, whatever number of items is owned.
        Assert.Equal(16, slots.Length);
        Assert.Equal("skill_bomb x 1|skill_frozen x 1", string.Join("|", slots.Take(2).Select(s => s.propSprite.spriteName + " " + s.propNumber.text)));
        Assert.False(slots[2].propSprite.gameObject.activeSelf);
        // An empty slot hides its sprite and turns off its collider, so tapping it does nothing.
        Assert.False(slots[2].boxCollider.enabled);
        Assert.Equal(new Vector3(-57.6f, 148.4f, 0), slots[1].transform.localPosition);
        // Tapping the first cloned slot opens its details panel.
        Runner.Exec("tap " + Center + "BagMgr/grid/propPre(Clone)");
        Assert.Equal("火焰爆破 向四周发射火球", Text(Center + "BagMgr/Body/PropInfo/nameLabel") + " " + Text(Center + "BagMgr/Body/PropInfo/infoLabel"));
        Runner.Exec("tap SureButton");
        Assert.False(Shown(Center + "BagMgr/Body/PropInfo"));
        Runner.Exec("tap " + Center + "BagMgr/Body/CloseButton");
        Assert.False(Shown(Center + "BagMgr"));
    }

    [Fact]
    public void J19_DailyRewardCells_DrawRewardAndState()
    {
        // The reward id is set before the scene is entered, so the cells are drawn from it.
        Enter(() => P.DailyRewardId = 2);
        var days = Runner.Named(Center + "DailyReward").GetComponentsInChildren<DailyRewardInfo>();
        Assert.Equal("yellow 100", days[0].background.spriteName + " " + days[0].bottomLabel.text);
        // With the id at 2, the cell at index 1 shows the receive label instead of its bottom
        // label.
        Assert.True(days[1].showReceiveLabel.gameObject.activeSelf);
        Assert.False(days[1].bottomLabel.gameObject.activeSelf);
        Assert.Equal("green 300", days[2].background.spriteName + " " + days[2].bottomLabel.text);
        Assert.False(days[6].bottomLabel.gameObject.activeSelf);
        // The last cell has no bottom label and a larger texture, 110 high.
        Assert.Equal(110, days[6].texture.height);
    }

    [Fact]
    public void J19_Settings_MusicAndSoundSwitches_OffHoldsOverARestart()
    {
        // The music flag is private, so it is read through reflection from the SoundMgr instance.
        bool Music() => (bool)typeof(SoundMgr).GetField("music", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(SoundMgr.Instance);
        Enter();
        Runner.Exec("tap BLAnchor/Setting");
        Runner.Exec("tap MusicButton");
        Assert.False(Music());
        Runner.Exec("tap MusicButton");
        Assert.True(Music());
        // Music ends up off after three taps (off, on, off), and sound is switched off as well.
        Runner.Exec("tap MusicButton");
        Runner.Exec("tap SoundButton");
        // Starting again on the same data folder reloads the saved settings. Music is still off
        // and NGUI's sound volume is 0, so both switches outlast a restart.
        Runner.Start(Application.persistentDataPath);
        Assert.False(Music());
        Assert.Equal(0f, NGUITools.soundVolume);
    }
}
