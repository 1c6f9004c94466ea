/*
 * Drives one cannon card in the role shop. Refresh fills in the picture, name, skill icon and
 * skill bar, then shows a price button for a locked cannon or nothing for an owned one. Select
 * either equips an owned cannon or buys it. RoleShop.ChoiceOrderId records which card carries the
 * selection frame, and GoldShop opens when a purchase throws ResponseException.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RoleObj:MonoBehaviour {

    private Cannon cannon;
    
    private UISprite cannonSprite;
    private UILabel nameLabel;
    private UILabel skillDescriptionLabel;
    private UIProgressBar progressBar;
    private UISprite skillSprite;
    private UILabel scrollbarValueLabel;
    private UILabel priceLabel;
    private GameObject priceObj;
    private GameObject choiceFrameObj;
    private GameObject goldObj;
    private GameObject cashObj;

    /// <summary>
    /// Set once Start has cached the child references; Refresh calls Start itself, so it can run
    /// before Unity does.
    /// </summary>
    private bool isInited;
    private GoldShop goldShop;
    private RoleShop roleShop;

    /// <summary>
    /// Goods found by RefreshPriceObj for this card's cannon; Select buys these, so a locked card
    /// must have been refreshed first.
    /// </summary>
    private Goods goods;

	void Start () {
	    if (!isInited)
	    {
	        cannonSprite = transform.Find("CannonSprite").GetComponent<UISprite>();
	        nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
	        skillDescriptionLabel = transform.Find("Skill/Label").GetComponent<UILabel>();
	        skillSprite = transform.Find("Skill/Sprite").GetComponent<UISprite>();
	        progressBar = transform.Find("Progress Bar").GetComponent<UIProgressBar>();
	        scrollbarValueLabel = progressBar.transform.Find("Label").GetComponent<UILabel>();
	        choiceFrameObj = transform.Find("Background/ChoiceFrame").gameObject;
	        priceObj = transform.Find("Button").gameObject;
	        priceLabel = priceObj.transform.Find("PriceLabel").GetComponent<UILabel>();
	        goldObj = priceObj.transform.Find("GoldSprite").gameObject;
	        cashObj = priceObj.transform.Find("CashSprite").gameObject;
	        goldShop = GameObject.Find("/UIRoot/Camera").transform.Find("Panel/CenterAnchor/Shop/GoldShop").GetComponent<GoldShop>();
	        roleShop = GameObject.Find("/UIRoot/Camera").transform.Find("Panel/CenterAnchor/Shop/RoleShop").GetComponent<RoleShop>();
	        isInited = true;
	    }
	}
	
	// Update is called once per frame
	void Update () {
	}

    /// <summary>
    /// Scans the goods for a cannon item whose CannonId matches, sets the cash or gold icon from
    /// the payment type, shows the price and stops at the first match; the price button is shown in
    /// every case.
    /// </summary>
    private void RefreshPriceObj(Cannon cannon)
    {
        IList<Goods> goodsList = ResourcesMgr.Instance.GoodsList;
        foreach (Goods goods in goodsList)
        {
            if (goods.ItemType == ItemType.Cannon)
            {
                if (ResourcesMgr.Instance.GetItem(goods.ItemId).CannonId == cannon.Id)
                {
                    if (goods.PaymentType == PaymentType.Cash)
                    {
                        cashObj.SetActive(true);
                        goldObj.SetActive(false);
                    }
                    else
                    {
                        cashObj.SetActive(false);
                        goldObj.SetActive(true);
                    }
                    this.goods = goods;
                    priceLabel.text = goods.Price.ToString();
                    break;
                }
            }
        }
        priceObj.SetActive(true);
    }

    public void Refresh()
    {
        if (cannon != null)
        {
            Refresh(cannon);
        }
    }

    public void Refresh(Cannon cannon)
    {
        this.cannon = cannon;
        if (!isInited)
        {
            Start();
        }
        cannonSprite.spriteName = cannon.Img;
        nameLabel.text = cannon.Name;
        skillDescriptionLabel.text = cannon.Description;
        // Only the level keyed 1 is read, and its skill dictionary must hold key 11, because the
        // lookup below reads it unconditionally.
        IDictionary<int,float> valueDic = cannon.GetCannonLevels()[1].GetSkillValueDic();
        // Only the first entry is examined: unless its key is 11, the skill icon becomes skill
        // plus that key, e.g. key 3 gives skill3.
        foreach (KeyValuePair<int,float> keyValuePair in valueDic)
        {
            if (keyValuePair.Key != 11)
            {
                skillSprite.spriteName = "skill" + keyValuePair.Key;
            }
            break;
        }
        float skillValue = valueDic[11];
        // Key 11 holds a 0 to 1 fraction, e.g. 0.35 shows 35% and fills the bar to 0.35.
        scrollbarValueLabel.text = skillValue * 100 + "%";
        progressBar.value = skillValue;
        if (Player.Instance.CurCannonId==cannon.Id)
        {
            choiceFrameObj.SetActive(true);
            // If another card held the frame, that card is refreshed so its frame disappears, and
            // then this card's order is recorded.
            if (roleShop.ChoiceOrderId != 0 && roleShop.ChoiceOrderId != cannon.Order)
            {
                roleShop.GetRoleObject(roleShop.ChoiceOrderId).Refresh();
            }
            roleShop.ChoiceOrderId = cannon.Order;
        }
        else
        {
            choiceFrameObj.SetActive(false);
        }

        if (Player.Instance.GetPlayerCannon(cannon.Id) != null)
        {
            priceObj.SetActive(false);
        }
        else
        {
            RefreshPriceObj(cannon);
        }
            

    }


    public void Select()
    {
        // An owned cannon is only equipped, and the two head sprites that LocalButtonMgr set are
        // pointed at it.
        if (Player.Instance.GetPlayerCannon(cannon.Id) != null)
        {


            Player.Instance.CurCannonId = cannon.Id;
            Refresh();
            roleShop.ChoiceOrderId = cannon.Order;
            GameObject.Find("/UIRoot/Camera/Panel/BRAnchor/RoleShopButton/Background").GetComponent<UISprite>().spriteName = "btn_cannon_" + Player.Instance.CurCannonId;
            GameObject.Find("UIRoot/LevelChooseMap/LevelChooseController/Buttons/UI/HeadSprite/headSprite").GetComponent<UISprite>().spriteName = "btn_cannon_" + Player.Instance.CurCannonId;
         
            return;
        }


        try
        {
            Player player = Player.Instance;
            PlayerDAO playerDao = player.GetPlayerDao();
            //购买金额    
            if (goods.PaymentType == PaymentType.Cash)
            {
                // In test mode, cash goods are granted directly, and the RefreshRoleShop message
                // makes RoleShop redraw every page; otherwise only a real-money purchase is
                // started and nothing is equipped here.
                if (player.testMode)
                {
                    playerDao.BuyGoods(player, goods);
                    player.CurCannonId = cannon.Id;
                    Messenger.Broadcast("RefreshRoleShop");
                }
                else
                {
                    AndroidPurchaseController.Instance.PurchaseUseCash(goods, null);
                }
            }
            else
            {
                // Gold goods are bought and equipped at once; if BuyGoods throws
                // ResponseException, the cannon is not equipped.
                playerDao.BuyGoods(player, goods);
                player.CurCannonId = cannon.Id;
                roleShop.Refresh();
            }
        }
        catch (ResponseException)
        {
            //跳转到商店（元宝不足）
            roleShop.gameObject.SetActive(false);
            goldShop.Open();
        }
    }
    public Cannon Cannon
    {
        get { return cannon; }
    }
}
