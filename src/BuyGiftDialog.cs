/*
 * Shows one of three gift-pack panels, chosen by a type number, and handles buying from it. Awake
 * subscribes once to the BuyGiftDialogClose message and finds the bonus dialog, gold shop and
 * level map controller by scene path. Open(type) registers the dialog as blocking the level map
 * and toggles the panels; for type 3 it picks a random special gift and fills in its first two
 * items. Buy either spends in-game currency through the player DAO or sends cash goods to the
 * Android purchase controller. For goods 44, the purchase receiver's success handler closes this
 * dialog by broadcasting BuyGiftDialogClose.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine;

public class BuyGiftDialog : BaseDialog
{
    public UILabel title;
    public GameObject newGift;
    public GameObject overflowGift;
    public GameObject mistGift;
    public BonusDialog bonus;
    public GoldInfosScript goldInfos;
    public Dialog dialog;
    public GoldShop goldItemMgr;
    public UISprite newGiftPriceSprite;

    private Goods mistGoods;
    public UISprite mistSpr1;
    public UISprite mistSpr2;
    public UILabel mistNum1;
    public UILabel mistNum2;
    public UILabel oriPrice;
    public UILabel nowPrice;
    private GameObject bodyObj;
    private bool isInit;
    private GameObject closeButtonObj;
    private LevelChooseController levelChooseController;

    /// <summary>
    /// Selects the panel: 1 is the new gift (goods 44), 2 the overflow gift (goods 45) and 3 a
    /// random special gift. Close and Buy also read it.
    /// </summary>
    private int type = 1;

    private void Awake()
    {
        // Open may call Awake by hand before Unity does, so the flag keeps the close listener from
        // being added twice.
        if (!isInit)
        {
            Messenger.AddListener("BuyGiftDialogClose", Close);
            bonus = GameObject.Find("/UIRoot/Camera/Panel/CenterAnchor").transform.Find("BonusDialog").GetComponent<BonusDialog>();
            Body = transform.Find("InnerFrame").gameObject;
            CloseButton = transform.Find("Button-Back").gameObject;
            goldItemMgr = GameObject.Find("/UIRoot/Camera/Panel/CenterAnchor").transform.Find("Shop/GoldShop").GetComponent<GoldShop>();
            levelChooseController = GameObject.Find("/UIRoot/LevelChooseMap/LevelChooseController").GetComponent<LevelChooseController>();
            isInit = true;
        }
    }

    private void OnDestroy()
    {
        Messenger.RemoveListener("BuyGiftDialogClose", Close);
    }

    void Update()
    {
    }

    public void Open(int type)
    {
        if (!isInit)
        {
            Awake();
        }
        // The dialog's ToString() is the key in the level map's forbid table, and Close removes
        // the same key.
        LevelChooseController.PutForbitDic(ToString(), 1);
        Open();
        PutToBaseDialogMgr();
        this.type = type;
        if (type == 1)
        {
            mistGift.gameObject.SetActive(false);
            newGift.gameObject.SetActive(true);
            overflowGift.gameObject.SetActive(false);
        }
        else if (type == 2)
        {
            mistGift.gameObject.SetActive(false);
            newGift.gameObject.SetActive(false);
            overflowGift.gameObject.SetActive(true);
        }
        else if (type == 3)
        {
            mistGift.gameObject.SetActive(true);
            newGift.gameObject.SetActive(false);
            overflowGift.gameObject.SetActive(false);
            // If no goods are SpecialItemGift, mistGoods keeps its earlier pick, or null on the
            // first open.
            GetMistGoods();
            Debug.Log(mistGoods.Price + "<<");
            nowPrice.text = mistGoods.Price.ToString();
            ItemGift itemGift = ResourcesMgr.Instance.GetItemGiftByItemId(mistGoods.ItemId);
            List<KeyValuePair<Item, int>> list = new List<KeyValuePair<Item, int>>();
            foreach (KeyValuePair<Item, int> kv in itemGift.ItemDic)
            {
                list.Add(kv);
            }
            // A gift with fewer than two items throws on the list index, and the empty catch
            // leaves the remaining sprites and labels as they were.
            try
            {
                mistSpr1.spriteName = list[0].Key.Img;
                mistSpr2.spriteName = list[1].Key.Img;
                mistNum1.text = "X "  + list[0].Value;
                mistNum2.text = "X " + list[1].Value;
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// 关闭
    /// </summary>
    public void Close()
    {
        base.Close();
        LevelChooseController.RemoveForbitDic(ToString());
        RemoveFromBaseDialogMgr();
        // Only the special-gift panel replays the level map lock animation on close.
        if (type == 3)
        {
            levelChooseController.LockAnim();
        }
    }

    private void GetMistGoods()
    {
        List<Goods> specialGoodsList = new List<Goods>();
        foreach (Goods goods in ResourcesMgr.Instance.GoodsList)
        {
            if (goods.ItemType == ItemType.SpecialItemGift)
            {
                specialGoodsList.Add(goods);
            }
        }
        if (specialGoodsList.Count > 0)
        {
            // Random.Range with int bounds excludes the maximum, so with 3 special goods it
            // returns 0, 1 or 2.
            mistGoods = specialGoodsList[UnityEngine.Random.Range(0, specialGoodsList.Count)];
        }
    }

    public void Buy()
    {
        int id = 44;
        if (type == 2)
        {
            id = 45;
        }
        else if (type == 3)
        {
            id = mistGoods.Id;
        }
        Goods goods = ResourcesMgr.Instance.GetGoods(id);
        Player player = Player.Instance;
        // Special gifts are paid with in-game currency. BuyGoods returns the reward dictionary
        // that the bonus dialog shows, and a ResponseException sends the player to the gold shop
        // instead.
        if (goods.ItemType == ItemType.SpecialItemGift)
        {
            try
            {
                PlayerDAO playerDAO = player.GetPlayerDao();
                Dictionary<int, int> tempDic = playerDAO.BuyGoods(player, goods);
                bonus.Open(tempDic);
                SoundMgr.Instance.PlaySound("buyButton");
                Close();
            }
            catch (ResponseException)
            {
                goldItemMgr.Open();
            }
        }
        else
        {
            Debug.Log(player.testMode);
            // testMode, which LoginServer turns on in the editor, credits the goods directly
            // instead of taking a cash payment.
            if (player.testMode)
            {
                Dictionary<int, int> tempDic = player.GetPlayerDao().BuyGoods(player, goods);
                bonus.Open(tempDic);
            }
            else
            {
                AndroidPurchaseController.Instance.PurchaseUseCash(goods, null);
            }
        }
    }

    public void Buy1()
    {
        BuyPack(55);
    }

    public void Buy2()
    {
        BuyPack(56);
    }

    public void Buy3()
    {
        BuyPack(57);
    }

    /// <summary>
    /// Shared by Buy1 to Buy3 for goods 55, 56 and 57. On success it also flags the gold display
    /// for refresh, and a ResponseException opens the gold shop.
    /// </summary>
    private void BuyPack(int goodsId)
    {

        Goods goods = ResourcesMgr.Instance.GetGoods(goodsId);
        Player player = Player.Instance;
        try
        {
            PlayerDAO playerDAO = player.GetPlayerDao();
            Dictionary<int, int> tempDic = playerDAO.BuyGoods(player, goods);
            bonus.Open(tempDic);
            SoundMgr.Instance.PlaySound("buyButton");
            Player.Instance.needRefreshGold = true;
            Close();
        }
        catch (ResponseException)
        {
            goldItemMgr.Open();
        }
    }
}
