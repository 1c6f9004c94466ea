using UnityEngine;

/// <summary>The main scene's shops, gift dialogs, cannon screens and bag; also the cannon list scene.</summary>
public static partial class Scenes
{
    const string Center = Panel + "CenterAnchor/", Shop = Center + "Shop/";

    static void MainShops()
    {
        // Gold shop: the gift teaser, then the gold packs (a row template in the grid).
        var gold = Obj(Shop + "GoldShop", "GoldShop");
        var grid = Obj(Shop + "GoldShop/Grid", "UIGrid").GetComponent<UIGrid>();
        grid.arrangement = UIGrid.Arrangement.Vertical;
        grid.cellHeight = 150;
        string row = Shop + "GoldShop/Grid/GoldShopItem";
        foreach (var s in new[] { "Gold", "PriceSprite", "Tag" }) Obj(row + "/" + s, "UISprite");
        foreach (var s in new[] { "Name", "PriceLabel" }) Obj(row + "/" + s, "UILabel");
        Obj(row + "/Button", "UIButton", "BoxCollider");
        Obj(row, "GoldShopItem").SetActive(false);
        Button(Shop + "GoldShop/Gift/Button", gold, "GoldShop", "BuyGift");
        Button(Shop + "GoldShop/Close", gold, "GoldShop", "Close");
        Button(Panel + "TRAnchor/GoldShopButton", gold, "GoldShop", "Open");

        // Gift dialogs: new-player / overflow / mystery with the packs 55-57, lucky, star.
        var gift = Obj(Shop + "BuyGiftDialog", "BuyGiftDialog");
        Obj(Shop + "BuyGiftDialog/newGift");
        Obj(Shop + "BuyGiftDialog/overflowGift").SetActive(false);
        Obj(Shop + "BuyGiftDialog/mistGift").SetActive(false);
        Button(Shop + "BuyGiftDialog/Button-Back", gift, "BuyGiftDialog", "Close");
        Button(Shop + "BuyGiftDialog/InnerFrame/BuyButton", gift, "BuyGiftDialog", "Buy");
        for (int i = 1; i <= 3; i++) Button(Shop + "BuyGiftDialog/InnerFrame/Pack" + i, gift, "BuyGiftDialog", "Buy" + i);
        Button(Panel + "TRAnchor/NewGiftButton", gift, "BuyGiftDialog", "Open", 1);
        Button(Panel + "TRAnchor/OverflowGiftButton", Obj(Panel.TrimEnd('/')), "LocalButtonMgr", "OpenOverFlowGiftDialog");
        foreach (var d in new[] { "LuckyGiftDialog", "StarGiftDialog" })
        {
            var dialog = Obj(Shop + d, d);
            Button(Shop + d + "/Close", dialog, d, "Close");
            Button(Shop + d + "/Body/BuyButton", dialog, d, "Buy");
            Button(Panel + "TRAnchor/" + d.Replace("Dialog", "Button"), dialog, d, "Open");
            dialog.SetActive(false);
        }
        // StarGiftDialog fills these in Start, which Open runs before the dialog first wakes.
        foreach (var f in new[] { "starSprite", "itemSprite1", "itemSprite2", "itemSprite3" }) Set(Obj(Shop + "StarGiftDialog"), "StarGiftDialog", f, Obj(Shop + "StarGiftDialog/Body/" + f, "UISprite"));
        foreach (var f in new[] { "nameLabel", "descriptionLabel" }) Set(Obj(Shop + "StarGiftDialog"), "StarGiftDialog", f, Obj(Shop + "StarGiftDialog/Body/" + f, "UILabel"));

        // Role shop: pages of three cannon cards (a page template), arrows; it hides itself once drawn.
        var role = Obj(Shop + "RoleShop", "RoleShop", "ScreenRaycaster");
        for (int i = 1; i <= 3; i++)
        {
            string card = Shop + "RoleShop/RoleObjCollection/RoleObj" + i + "/";
            Obj(card.TrimEnd('/'), "RoleObj").transform.localPosition = new Vector3(0, 500 - 250 * i, 0);
            foreach (var s in new[] { "CannonSprite", "Skill/Sprite", "Button/GoldSprite", "Button/CashSprite" }) Obj(card + s, "UISprite");
            foreach (var s in new[] { "NameLabel", "Skill/Label", "Progress Bar/Label", "Button/PriceLabel" }) Obj(card + s, "UILabel");
            Obj(card + "Progress Bar", "UIProgressBar");
            Obj(card + "Background/ChoiceFrame");
            // The card's touch area: a tap on the page (its name holds "RoleObjCollection") picks the card by height.
            Obj(card + "RoleObjCollectionArea", "BoxCollider");
        }
        Obj(Shop + "RoleShop/RoleObjCollection", "RoleObjCollection");
        Obj(Shop + "RoleShop/RoleObjMgr", "UIScrollView");
        Obj(Shop + "RoleShop/RoleObjMgr/Grid", "UICenterOnChild", "UIGrid").GetComponent<UIGrid>().cellWidth = 640;
        Obj(Shop + "RoleShop/Keys/LeftButton", "UIButton", "BoxCollider");
        Obj(Shop + "RoleShop/Keys/RightButton", "UIButton", "BoxCollider");
        Button(Shop + "RoleShop/Close", role, "RoleShop", "Close");
        Button(Panel + "BRAnchor/RoleShopButton", role, "RoleShop", "Open");

        // Bag: 16 slots from a prop template, the item details.
        var bag = Obj(Center + "BagMgr", "BagMgr");
        var prop = Obj(Center + "BagMgr/grid/propPre", "Prop", "UIButton", "BoxCollider");
        Click(prop, prop, "Prop", "OpenPropInfo");
        Set(bag, "BagMgr", "propPre", prop);
        Set(bag, "BagMgr", "grid", Obj(Center + "BagMgr/grid"));
        var info = Obj(Center + "BagMgr/Body/PropInfo", "PropInfo");
        // The slots are filled before the bag first wakes.
        Set(prop, "Prop", "propSprite", Obj(Center + "BagMgr/grid/propPre/propSprite", "UISprite"));
        Set(prop, "Prop", "propNumber", Obj(Center + "BagMgr/grid/propPre/propNumber", "UILabel"));
        Set(prop, "Prop", "bgObj", Obj(Center + "BagMgr/grid/propPre/bgObj"));
        Set(prop, "Prop", "boxCollider", prop);
        Set(prop, "Prop", "propInfo", info);
        Button(Center + "BagMgr/Body/PropInfo/SureButton", info, "PropInfo", "Sure");
        Button(Center + "BagMgr/Body/CloseButton", bag, "BagMgr", "CloseBag");
        Button(Panel + "BRAnchor/BagButton", bag, "BagMgr", "OpenBag");
        bag.SetActive(false);

        // Gift packs bought in gold (tapped rows), the gold packs list, purchase feedback.
        GoldItems(Center + "GoldItemMgr");
        var packs = Obj(Center + "ItemGiftInfoMgr", "ItemGiftInfoMgr");
        Obj(Center + "ItemGiftInfoMgr/itemGiftInfo", "ItemGiftInfo", "BoxCollider");
        Obj(Center + "ItemGiftInfoMgr/grid", "UIGrid");
        Button(Center + "ItemGiftInfoMgr/GoldButton", packs, "ItemGiftInfoMgr", "OpenGoldDialog");
        Button(Center + "ItemGiftInfoMgr/CloseButton", packs, "ItemGiftInfoMgr", "Close");
        Button(Panel + "BRAnchor/GiftShopButton", packs, "ItemGiftInfoMgr", "Open");
        packs.SetActive(false);
        var feedback = Obj(Center + "FeedbackDialog", "FeedbackDialog");
        Button(Center + "FeedbackDialog/CloseButton", feedback, "FeedbackDialog", "Close");
        feedback.SetActive(false);

        // Buy module: tabs Live / Gold / Diamond over a list of goods rows (a row template), opened by the lives and diamond counters.
        foreach (var t in new[] { "liveButton", "goldButton", "diamondButton" })
            Set(Obj(Panel + "BuyModule/titleMgr/" + t, "BuyModuleTitleButtonScript", "UIButton", "BoxCollider"), "BuyModuleTitleButtonScript", "button", Obj(Panel + "BuyModule/titleMgr/" + t));
        Obj(Panel + "BuyModule/titleMgr", "TitleMgr");
        var goods = Obj(Panel + "BuyModule/itemInfoMgr/itemInfoObj", "ItemInfo");
        Button(Panel + "BuyModule/itemInfoMgr/itemInfoObj/BuyButton", goods, "ItemInfo", "Buy");
        Obj(Panel + "BuyModule/itemInfoMgr/grid", "UIGrid");
        Obj(Panel + "BuyModule/itemInfoMgr", "ItemInfoMgr");
        Button(Panel + "BuyModule/BackButton", Obj(Panel + "BuyModule", "BuyModuleScript"), "BuyModuleScript", "Close");
        Button(Panel + "TLAnchor/LiveInfos", Obj(Panel.TrimEnd('/')), "MainSceneScript", "OpenModule", Module.BuyModule, ItemType.Live);
        Button(Panel + "TRAnchor/DiamondInfos", Obj(Panel.TrimEnd('/')), "MainSceneScript", "OpenModule", Module.BuyModule, ItemType.Diamond);

        CannonModule(Panel + "CannonModule");
        Obj(Panel + "BRAnchor/HouseButton", "HouseButton", "BoxCollider");
        // Seven daily reward cells (LocalButtonMgr fills them).
        for (int i = 1; i <= 7; i++) Obj(Center + "DailyReward/Day" + i, "DailyRewardInfo");
    }

    /// <summary>The cannon list scene (HouseButton): the cannon module on its own, and a back button to the scene left.</summary>
    static void CannonList()
    {
        Obj("UIRoot/Camera", "Camera");
        var dialog = Obj(Center + "Dialog", "Dialog");
        Button(Center + "Dialog/OKButton", dialog, "Dialog", "OnOK");
        dialog.SetActive(false);
        Obj(Center + "BonusDialog", "BonusDialog").SetActive(false);
        GoldItems(Center + "GoldItemMgr");
        CannonModule(Panel + "CannonModule");
        Button(Panel + "CannonModule/backButton", Obj(Panel + "CannonModule"), "CannonModuleScript", "BackButton");
    }

    /// <summary>The cannon module: cannon sprites in a scroll view, arrows, points, level and skill bars, buy/upgrade.</summary>
    static void CannonModule(string m)
    {
        var module = Obj(m, "CannonModuleScript");
        Button(m + "/leftButton", module, "CannonModuleScript", "LeftButton");
        Button(m + "/rightButton", module, "CannonModuleScript", "RightButton");
        Button(m + "/buyButton", module, "CannonModuleScript", "ConfirmButton");
        Obj(m + "/buyButton", "CannonBuyButton");
        Obj(m + "/cannonInfo", "CannonInfo");
        Obj(m + "/cannonSkillInfo", "CannonSkillInfo");
        Obj(m + "/LevelUpAnim", "UISprite").SetActive(false);
        Obj(m + "/cannonChoicePoints/grid", "UIGrid");
        Set(Obj(m + "/cannonChoicePoints", "CannonChoicePoints"), "CannonChoicePoints", "pointObj", Obj(m + "/cannonChoicePoints/grid/pointObj", "UISprite"));
        Obj(m + "/draggablePanel", "UIScrollView");
        var sprites = Obj(m + "/draggablePanel/cannonInfoMgr", "CannonInfoMgr", "UIGrid", "UICenterOnChild");
        Set(sprites, "CannonInfoMgr", "grid", sprites);
        Set(sprites, "CannonInfoMgr", "uicenter", sprites);
        Set(sprites, "CannonInfoMgr", "dragPannel", Obj(m + "/draggablePanel"));
        Obj(m + "/draggablePanel/cannonInfoMgr/tmpCannonSprite", "CannonSprite").SetActive(false);
    }

    /// <summary>The gold packs list (GoldItemMgr) from a row template.</summary>
    static void GoldItems(string g)
    {
        var mgr = Obj(g, "GoldItemMgr");
        var row = Obj(g + "/goldItemPar", "GoldItem", "UIButton", "BoxCollider");
        Click(row, row, "GoldItem", "BuyGold");
        Obj(g + "/grid", "UIGrid");
        Button(g + "/CloseButton", mgr, "GoldItemMgr", "Close");
        mgr.SetActive(false);
    }

    /// <summary>A button (made at that path) wired to a method of the target's component with its arguments.</summary>
    static void Button(string path, GameObject target, string component, string method, params object[] args) =>
        Click(Obj(path, "UIButton", "BoxCollider"), target, component, method, args);
}
