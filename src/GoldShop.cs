/*
 * Drives a gold shop dialog that opens on a gift panel and then, on the first Close, swaps to a
 * grid of gold goods. Open slides the gift panel in with a bounce. Close works in two stages: the
 * first call builds the grid once and slides its items in on staggered timers, and the second call
 * pushes the items back out and then calls CloseAll. The show and hide steps share invokeIndex,
 * which keeps counting across calls and is wrapped by the item count.
 */
using System.Collections.Generic;
using UnityEngine;

public class GoldShop : BaseDialog
{
    //商品表
    private UIGrid grid;
    //商品项
    private GoldShopItem goldShopItem;

    private GameObject giftObj;

    private bool isInited;

    private TweenPosition giftTweenPosition;
    private TweenPosition gridTweenPosition;

    //奖品界面
    public BonusDialog bonusDialog;

    /// <summary>
    /// Filled once by Refresh. The show and hide animations pick entries from it by counter modulo
    /// its count.
    /// </summary>
    private List<GoldShopItem> goldShopItemList = new List<GoldShopItem>();

    /// <summary>
    /// Shared by ShowGoldShopItems and HideGoldShopItems and never reset. With three items, the
    /// three shows take it from 0 to 3, and the hides then take it to 6, giving items 0, 1 and 2 in
    /// turn each time.
    /// </summary>
    private int invokeIndex = 0;
    /// <summary>
    /// Kept apart from invokeIndex because BackHideGoldShopItems runs from tween callbacks that
    /// finish after the hide calls have already advanced the shared counter.
    /// </summary>
    private int backInvokeIndex = 0;

    public GoldShop()
    {
    }
    void Awake()
    {
        // Uses the BonusDialog already in the scene when there is one, and otherwise creates a
        // hidden copy from the prefab under this dialog.
        GameObject centerAnchor = GameObject.Find("/UIRoot/Camera/Panel/CenterAnchor");
        if (centerAnchor != null)
        {
            this.bonusDialog = centerAnchor.transform.Find("BonusDialog").GetComponent<BonusDialog>();
        }
        if (this.bonusDialog == null)
        {
            GameObject res = GameObject.Instantiate(Resources.Load("Prefabs/BonusDialog")) as GameObject;
            res.transform.parent = this.gameObject.transform;
            res.transform.localPosition = Vector3.zero;
            res.transform.localScale = Vector3.one;
            res.SetActive(false);
            this.bonusDialog = res.GetComponent<BonusDialog>();
        }
        this.grid = this.transform.Find("Grid").GetComponent<UIGrid>();
        this.goldShopItem = this.transform.Find("Grid/GoldShopItem").GetComponent<GoldShopItem>();
        this.giftObj = this.transform.Find("Gift").gameObject;
        UIButton giftBtn = this.transform.Find("Gift/Button").GetComponent<UIButton>();

        this.CloseButton = this.transform.Find("Close").gameObject;

        // The listener is removed in OnDestroy so the messenger does not keep calling a destroyed
        // object.
        Messenger.AddListener("GoldShopCloseAll", this.CloseAll);
    }
    /// <summary>
    /// 移除监听
    /// </summary>
    void OnDestroy()
    {
        Messenger.RemoveListener("GoldShopCloseAll", this.CloseAll);
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// 刷新列表
    /// </summary>
    private void Refresh()
    {
        List<Goods> goodsList = ResourcesMgr.Instance.GoodsList;
        foreach (Goods goods in goodsList)
        {
            if (goods.ShowInShop && goods.ItemType == ItemType.Gold)
            {
                // Each shop item is a clone of the template item under the grid, bound to one
                // Goods entry.
                GoldShopItem shopItem = GameObject.Instantiate(this.goldShopItem.gameObject).GetComponent<GoldShopItem>();
                shopItem.transform.parent = grid.transform;
                shopItem.transform.localScale = Vector3.one;
                shopItem.gameObject.SetActive(true);

                shopItem.goldShop = this;
                shopItem.Refresh(goods);

                goldShopItemList.Add(shopItem);
            }
        }
        // Starts the grid off screen to the left. Screen.width / 2 is integer division, so a width
        // of 800 puts the grid at x = -900.
        this.grid.transform.localPosition = new Vector3(-Screen.width / 2 - 500, 0, 0);
        this.grid.Reposition();

        this.isInited = true;
    }
    /// <summary>
    /// 礼包栏初始位置
    /// </summary>
    private void GiftReversePosition()
    {
        EventDelegate.Callback callback = delegate
        {
            this.ShowCloseButton();
        };
        // Second half of the opening bounce: the panel moves from -50 up to 70, and only then is
        // the close button shown.
        TweenUtil.AddTweenPosition(this.giftObj, new Vector3(0, -50, 0), new Vector3(0, 70, 0), 0.1f, callback);
    }
    public void ShowCloseButton()
    {
        CloseButton.gameObject.SetActive(true);
    }
    public void BuyGift()
    {
        Player player = Player.Instance;
        // The gift is always the goods entry with id 3. Test mode grants it at once and shows what
        // was received, and otherwise the cash purchase is handed to the Android controller.
        Goods goods = ResourcesMgr.Instance.GetGoods(3);
        if (player.testMode)
        {
            Dictionary<int, int> cardRes = player.GetPlayerDao().BuyGoods(player, goods);
            this.bonusDialog.Open(cardRes);
        }
        else
        {
            AndroidPurchaseController.Instance.PurchaseUseCash(goods, null);
        }
    }

    public void Open()
    {
        LevelChooseController.PutForbitDic(this.ToString(), 1);
        this.gameObject.SetActive(true);
        this.giftObj.SetActive(true);
        this.grid.gameObject.SetActive(false);
        // The close button stays hidden until the opening tweens finish.
        this.CloseButton.gameObject.SetActive(false);
        EventDelegate.Callback callback = delegate
        {
            this.GiftReversePosition();
        };
        // Drops the gift panel from above the screen to -50 over 0.3 s, and its callback starts
        // the bounce.
        TweenUtil.AddTweenPosition(this.giftObj, new Vector3(0, 700 + Screen.height / 2, 0), new Vector3(0, -50, 0), 0.3f, callback);
        this.PutToBaseDialogMgr();
    }

    public void Close()
    {
        // A visible gift panel means this is the first stage, so the call moves on to the goods
        // grid and does not close the dialog.
        if (this.giftObj.gameObject.activeSelf)
        {
            this.giftObj.SetActive(false);
            this.grid.gameObject.SetActive(true);
            if (!this.isInited)
            {
                this.Refresh();
                this.isInited = true;
            }
            // Invoke and the tweens run on scaled time. When the time scale is not 1, the
            // staggered animation is skipped and the grid is placed at once.
            if (Time.timeScale == 1.0f)
            {
                this.CloseButton.gameObject.SetActive(false);
                this.Invoke("ShowGoldShopItems", 0.06f);
                this.Invoke("ShowGoldShopItems", 0.12f);
                this.Invoke("ShowGoldShopItems", 0.18f);
            }
            else
            {
                this.grid.transform.localPosition = Vector3.zero;
            }
        }
        else
        {
            if (Time.timeScale == 1.0f)
            {
                this.HideGoldShopItems();
                this.Invoke("HideGoldShopItems", 0.05f);
                this.Invoke("HideGoldShopItems", 0.1f);
                // Waits 0.4 s so the nudge-and-return tweens (0.10 s + 0.15 s) can finish before
                // the dialog turns off.
                this.Invoke("CloseAll", 0.4f);
            }
            else
            {
                this.CloseAll();
            }
        }
    }
    public void CloseAll()
    {
        LevelChooseController.RemoveForbitDic(this.ToString());
        this.gameObject.SetActive(false);
        // Restores normal game speed however the dialog was reached.
        Time.timeScale=1;
        this.RemoveFromBaseDialogMgr();
    }
    /// <summary>
    /// 展开
    /// </summary>
    private void ShowGoldShopItems()
    {
        GoldShopItem goldShopItem = this.goldShopItemList[invokeIndex % this.goldShopItemList.Count];
        EventDelegate.Callback callback = null;
        if (!CloseButton.gameObject.activeSelf)
        {
            // Only shows that start while the close button is hidden get a callback that reveals
            // it when their tween ends.
            callback = delegate
            {
                this.ShowCloseButton();
                goldShopItem.gameObject.SetActive(true);
            };
        }
        Vector3 oldPos = goldShopItem.transform.localPosition;
        // Moves the item from 0 to Screen.width / 2 + 500, which cancels the grid's offset. With a
        // width of 800 the item goes to 900 on a grid at -900, so it rests at screen x 0.
        TweenUtil.AddTweenPosition(goldShopItem.gameObject, new Vector3(0, oldPos.y, 0), new Vector3(Screen.width / 2 + 500, oldPos.y, 0), 0.25f, callback);
        goldShopItem.gameObject.SetActive(true);
        this.invokeIndex++;
    }
    /// <summary>
    /// 隐藏
    /// </summary>
    private void HideGoldShopItems()
    {
        GoldShopItem goldShopItem = this.goldShopItemList[invokeIndex % this.goldShopItemList.Count];
        Vector3 oldPos = goldShopItem.transform.localPosition;
        // Nudges the item 60 units right, and then BackHideGoldShopItems sends it back to local x
        // 0, which is off screen again under the shifted grid.
        TweenUtil.AddTweenPosition(goldShopItem.gameObject, new Vector3(oldPos.x, oldPos.y, 0), new Vector3(oldPos.x + 60, oldPos.y, 0), 0.10f, delegate
        {
            this.BackHideGoldShopItems();
        });
        this.invokeIndex++;
    }
    /// <summary>
    /// 回退
    /// </summary>
    private void BackHideGoldShopItems()
    {
        GoldShopItem goldShopItem = this.goldShopItemList[this.backInvokeIndex % this.goldShopItemList.Count];
        Vector3 oldPos = goldShopItem.transform.localPosition;
        TweenUtil.AddTweenPosition(goldShopItem.gameObject, new Vector3(oldPos.x, oldPos.y, 0), new Vector3(0, oldPos.y, 0), 0.15f, null);
        this.backInvokeIndex++;
    }
}
