/*
 * Shop button for one skill item of a stage. SetUp stores the goods and the owned item, then shows
 * the price and either the owned amount or a pulsing plus, along with the locked or unlocked look.
 * buyButton buys through the player DAO; on success it refreshes the gold display and rereads this
 * item's amount, and on a ResponseException it opens the gold shop. Update pumps the network
 * processor each frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillButton : MonoBehaviour {
    //皮肤按钮
    public GameObject buttonObj;
    //自动弹出
    public Dialog dialog;
    /// <summary>
    /// Found by a fixed scene path in Start, so the failure path of buyButton depends on Start
    /// having run.
    /// </summary>
    private GoldShop goldShop;
    //读取界面
    public Load load;
    //关卡界面
    public LevelChooseModule levelChooseModule;
    //金币信息
    public GoldInfosScript goldInfos;

    public UISprite bgSprite;
    public UILabel moneyLabel;
    public UILabel amountLabel;
    public UISprite plusSprite;

    //解锁样式
    public GameObject unlockObj;
    public UILabel unlockLabel;
    public GameObject unLockedSprite;
    public GameObject lockedSprite;

    public TweenScale tweenScale1;
    public TweenScale tweenScale2;

    private Goods _goods;
    private PlayerItem _playerItem;

    public GameObject bgObj;//按钮

    private NetThreadProcessor processor = new NetThreadProcessor();
   
    public void SetUp(Goods goods, PlayerItem playerItem, string ImgStr, bool unlocked)
    {
        _goods = goods;
        _playerItem = playerItem;

        bgSprite.spriteName = ImgStr;
        // Null goods leave the price label's previous text in place.
        if (goods != null)
        {
            moneyLabel.text = goods.Price.ToString();      
        }

        //已经拥有
        if (playerItem != null)
        {
            // For an owned item the pulse tweens are disabled and reset to scale one, so the icons
            // do not freeze mid-pulse. An unowned item shows the plus and replays the pulse.
            amountLabel.gameObject.SetActive(true);
            amountLabel.text = playerItem.Amount.ToString();
            plusSprite.gameObject.SetActive(false);
            tweenScale1.enabled = false;
            tweenScale2.enabled = false;
            tweenScale1.transform.localScale = Vector3.one;
            tweenScale2.transform.localScale = Vector3.one;
        }
        else
        {
            amountLabel.gameObject.SetActive(false);
            plusSprite.gameObject.SetActive(true);
            tweenScale1.enabled = true;
            tweenScale2.enabled = true;
            tweenScale1.Play();
            tweenScale2.Play();
        }

        // The unlocked flag drives four objects: button and unlocked sprite on, or lock panel and
        // locked sprite on.
        buttonObj.gameObject.SetActive(unlocked);
        unlockObj.SetActive(!unlocked);
        unLockedSprite.SetActive(unlocked);
        lockedSprite.SetActive(!unlocked);     
    }

	// Use this for initialization
	void Start () {
        SoundMgr.Instance.LoadSound("buyButton");
        goldShop = GameObject.Find("/UIRoot/Camera").transform.Find("Panel/CenterAnchor/Shop/GoldShop").GetComponent<GoldShop>();
    }

    void Update() {
        processor.Process();   
    }

    private void Refresh()
    {
        // Requires _goods to be set. It rereads the player's item so the amount reflects the
        // purchase just made.
        _playerItem = Player.Instance.GetPlayerItem(_goods.ItemId);
        //已经拥有
        if (_playerItem != null)
        {
            amountLabel.gameObject.SetActive(true);
            amountLabel.text = _playerItem.Amount.ToString();
            plusSprite.gameObject.SetActive(false);
            tweenScale1.enabled = false;
            tweenScale2.enabled = false;
            tweenScale1.transform.localScale = Vector3.one;
            tweenScale2.transform.localScale = Vector3.one;
        }
        else
        {
            amountLabel.gameObject.SetActive(false);
            plusSprite.gameObject.SetActive(true);
            tweenScale1.enabled = true;
            tweenScale2.enabled = true;
            tweenScale1.Play();
            tweenScale2.Play();
        }
    }

    public void buyButton()
    {
        ButtonAnim();
        try
        {
            Player player = Player.Instance;
            PlayerDAO dao = player.GetPlayerDao();
            // A ResponseException here skips the sound and both refreshes and opens the gold shop
            // instead.
            Dictionary<int, int> containPlayerGoodsMap = dao.BuyGoods(player, _goods);
            SoundMgr.Instance.PlaySound("buyButton", false);
            goldInfos.Refresh();
            Refresh();
        }
        catch (ResponseException exception)
        {
            goldShop.Open();
        }       
    }

    void ButtonAnim()
    {
        // Resets any running punch before starting a new one 0.01 s later, so rapid presses
        // restart the animation.
        iTween.StopByName(bgObj, bgObj.name);
        bgObj.transform.localScale = Vector3.one;
        Invoke("ButtonAnim1", 0.01f);
    }

    void ButtonAnim1()
    {
        iTween.PunchScale(bgObj, iTween.Hash("amount", new Vector3(0.5f, 0.5f, 0.1f), "time", 1.5f, "name", bgObj.name));
    }
}
