/*
 * Shows one entry of the GoldShop list. Init finds its child widgets by path and wires the buy
 * button to OnClick, and Refresh then fills them from a Goods. Both Awake and Refresh check
 * isInit, so Refresh works even on an object whose Awake has not run yet. OnClick grants the goods
 * in test mode and shows the result in the shop's bonus dialog, or else starts a cash purchase.
 */
using System.Collections.Generic;
using UnityEngine;

public class GoldShopItem : MonoBehaviour {
	private Goods goods;
	private UISprite goldSprite;
	private UISprite priceSprite;
	private UILabel nameLabel;
	private UILabel priceLabel;
	private UISprite tagSprite;
	private UIButton buyButton;
	public GoldShop goldShop;
	
	private bool isInit;
	void Awake() {
		if(!isInit) {
			Init();
		}
	}
	
	private void Init() {
		goldSprite = transform.Find("Gold").GetComponent<UISprite>();
		priceSprite = transform.Find("PriceSprite").GetComponent<UISprite>();
		nameLabel = transform.Find("Name").GetComponent<UILabel>();
		tagSprite = transform.Find("Tag").GetComponent<UISprite>();
		priceLabel = transform.Find("PriceLabel").GetComponent<UILabel>();
		buyButton = transform.Find("Button").GetComponent<UIButton>();
		
		// Replaces any handlers set in the editor with a single one that calls OnClick by name, so
		// renaming OnClick breaks the button.
		List<EventDelegate> onClick = new List<EventDelegate>();
        onClick.Add(new EventDelegate(this, "OnClick"));
        buyButton.onClick = onClick;
		
		isInit = true;
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void Refresh(Goods goods) {
		if(!isInit) {
			Init();
		}
		
		this.goods = goods;
		goldSprite.spriteName = goods.Img;
		// The price art is picked per goods id; for example, id 5 uses sprite "font-price-5".
		priceSprite.spriteName = "font-price-" + goods.Id;
		nameLabel.text = goods.Name;
		priceLabel.text = "￥" + goods.Price;
		
		// Goods with id 3 get the "tag-hot" sprite, and every other goods gets "tag-cuxiao".
		if(goods.Id == 3) {
			tagSprite.spriteName = "tag-hot";
		}
		else {
			tagSprite.spriteName = "tag-cuxiao";
		}
	}
	
	public void OnClick() {
		Player player = Player.Instance;
		if(player.testMode) {
			Dictionary<int, int> dict = player.GetPlayerDao().BuyGoods(player, goods);	
			goldShop.bonusDialog.Open(dict);
		}
		else {
			AndroidPurchaseController.Instance.PurchaseUseCash(goods, null);
		}
	}
}
