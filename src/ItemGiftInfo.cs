/*
 * Shows one gift pack: Refresh writes the held Goods' name, price and sprite, plus a second price
 * label equal to price plus FreeGive.
 */
using UnityEngine;

public class ItemGiftInfo : MonoBehaviour {
	public UILabel nameLabel;
	public UILabel priceLabel;
	public UISprite itemSprite;
	public UILabel prePriceLabel;
	
	private Goods goods;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public Goods Goods {
		get {
			return goods;
		}
		set {
			goods = value;
		}
	}
	
	public void Refresh() {
		nameLabel.text = goods.Name;
		priceLabel.text = goods.Price+"";
		
		itemSprite.spriteName = goods.Img;
		
		// For example, Price 6 and FreeGive 4 show 10; the parentheses make a numeric sum before
		// string conversion, without which the label would read "64".
		prePriceLabel.text = (goods.Price + goods.FreeGive) + "";
	}
}
