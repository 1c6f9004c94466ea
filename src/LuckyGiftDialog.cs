/*
 * Shows the lucky gift offer and sells it: Open fills three item icons from gift 33 and registers
 * the dialog so the level map blocks input, Buy sells goods 63 and stamps Player.LuckyTime, and
 * Close undoes the registration. Awake, which Open also runs if it has not run yet, caches the
 * scene objects and subscribes Close to the LuckyGiftDialogClose message, and OnDestroy removes
 * that subscription.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LuckyGiftDialog : BaseDialog
{
    public UISprite itemSprite1;
    public UISprite itemSprite2;
    public UISprite itemSprite3;

    private BonusDialog bonus;
    private GameObject bodyObj;
    private GameObject closeButtonObj;

    private bool isInit;

    private IList<Item> itemList = new List<Item>();

    private void Awake()
    {
        if (!isInit)
        {
            bonus = GameObject.Find("/UIRoot/Camera/Panel/CenterAnchor").transform.Find("BonusDialog").GetComponent<BonusDialog>();
            bodyObj = transform.Find("Body").gameObject;
            closeButtonObj = transform.Find("Close").gameObject;
            Messenger.AddListener("LuckyGiftDialogClose", Close);
            isInit = true;
            Body = bodyObj;
            CloseButton = closeButtonObj;
        }
    }

    public void Buy()
    {
        DateTime now = System.DateTime.Now;
        DateTime luckyTime = Player.Instance.LuckyTime;
        // A purchase is only attempted when today's day of year differs from the day of year in
        // the stored LuckyTime.
        if (now.DayOfYear != luckyTime.DayOfYear)
        {
            Goods goods = ResourcesMgr.Instance.GetGoods(63);
            Player player = Player.Instance;
            // In test mode the goods are granted at once and the bonus dialog lists what was
            // added; otherwise a real-money purchase is started with no callback.
            if (player.testMode)
            {
                Dictionary<int, int> addItemDic = player.GetPlayerDao().BuyGoods(player, goods);

                bonus.Open(addItemDic);
                CloseAndHideButton();
            }
            else
            {
                AndroidPurchaseController.Instance.PurchaseUseCash(goods, null);
            }
            // LuckyTime is set in both branches, and once it is set, LocalButtonMgr stops showing
            // the lucky button at its next Start.
            player.LuckyTime = DateTime.Now;
        }

    }
  
    public void Open()
    {
        if (!isInit)
        {
            Awake();
        }

        LevelChooseController.PutForbitDic(this.ToString(), 1);
        base.Open();
        PutToBaseDialogMgr();
        ItemGift itemGift=ResourcesMgr.Instance.GetItemGiftByItemId(33);

        IDictionary<Item, int> itemDic = itemGift.ItemDic;
        itemList.Clear();
        foreach (KeyValuePair<Item, int> keyValuePair in itemDic)
        {
            itemList.Add(keyValuePair.Key);
        }
        // The icons are only set when the gift holds exactly three items, one for each sprite.
        if (itemList.Count == 3)
        {
            itemSprite1.spriteName = itemList[0].Img;
            itemSprite2.spriteName = itemList[1].Img;
            itemSprite3.spriteName = itemList[2].Img;
        }
  
    }

    public void Close()
    {

        LevelChooseController.RemoveForbitDic(this.ToString());
        base.Close();
        RemoveFromBaseDialogMgr();
    }

    public void CloseAndHideButton()
    {
        transform.Find("/UIRoot/Camera/Panel/TRAnchor/LuckyGiftButton").gameObject.SetActive(false);
        Close();
    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnDestroy()
    {
        Messenger.RemoveListener("LuckyGiftDialogClose", Close);
    }
}
