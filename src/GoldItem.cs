/*
 * Shows one gold pack in the shop grid. GoldItemMgr hands it its Goods before Start fills the
 * sprite, amount and price. BuyGold grants the goods directly in test mode and shows the reward
 * through the manager's bonus dialog; otherwise it starts a cash purchase.
 */
using System.Collections.Generic;
using UnityEngine;

public class GoldItem : MonoBehaviour {
	public Goods goods;
	public UISprite goldSprite;
	public UILabel goodNumberLabel;
	public UISprite goodPriceSprite;
	
	public GoldInfosScript goldInfo;
	public UILabel priceLabel; 
	public GoldItemMgr goldItemMgr;

	// Use this for initialization
	void Start () {
		// SetGoods must be called before Start for the labels to fill; a later call does not
		// update them.
		if(goods != null) {
			goldSprite.spriteName = goods.Img;
			goodNumberLabel.text = goods.Amount.ToString();
			priceLabel.text = "￥" + goods.Price.ToString();
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void SetGoods(Goods goods) {
		this.goods = goods;
	}
	
	public void BuyGold() {
		Debug.Log("zuma pay: buyGold");
		
		Player player = Player.Instance;
		if(player.testMode) {
			Dictionary<int, int> dict = player.GetPlayerDao().BuyGoods(player, goods);	
			goldItemMgr.bonus.Open(dict);
		}
		else {
			AndroidPurchaseController.Instance.PurchaseUseCash(goods, null);
		}

	}
}
