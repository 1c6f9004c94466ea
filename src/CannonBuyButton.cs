/*
 * Shows the buy or level-up button for one cannon. Refresh takes the cannon and the player's owned
 * entry for it (null when not owned), stores both, and sets the sprites and labels. An owned
 * cannon at its max level hides the whole button. An owned cannon below max shows "font-levelup"
 * with the gold cost of the next level. An unowned cannon shows "font-buy-pink" with the price of
 * its shop goods, and the gold icon or the price flag label depending on payment type.
 */
using UnityEngine;

public class CannonBuyButton : MonoBehaviour {

	public UISprite fontSprite;
	public UISprite goldSprite;
	public UISprite diamondSprite;
	public UILabel priceLabel;

	public UILabel unbuyLabel;

	public UILabel priceFlagLabel;

	private Cannon cannon;
	private PlayerCannon playerCannon;

	void Start () {
		Refresh ();
	}
	
	void Update () {
	
	}

	public void Refresh () {
		Refresh (cannon, playerCannon);
	}

	public void Refresh (Cannon cannon, PlayerCannon playerCannon) {
		// A null cannon leaves every widget as it was, so the Start call does nothing until some
		// caller passes a cannon.
		if (cannon == null) {
			return;
		}
		this.cannon = cannon;
		this.playerCannon = playerCannon;
		
		// 隐藏不可购买金币的Label
		unbuyLabel.gameObject.SetActive (false);

		if (playerCannon != null) {
			// 拥有本飞船的时候
			int maxLevel = cannon.MaxLevel;
			if (playerCannon.Level == maxLevel) {
				this.gameObject.SetActive (false);
				return;
			}
			this.gameObject.SetActive (true);
			int level = playerCannon.Level;
			if ((level + 1) <= maxLevel) {
				// The level table is read by level number, so a player at level 2 reads entry 3
				// for the upgrade price; the check above keeps the index at or below MaxLevel.
				CannonLevel cannonLevel = cannon.GetCannonLevels () [level + 1];
				// When the next level has no gold cost, the icons and price label keep whatever
				// state an earlier refresh left them in.
				if (cannonLevel.Gold > 0) {
					goldSprite.gameObject.SetActive (true);
					diamondSprite.gameObject.SetActive (false);
					priceLabel.gameObject.SetActive (true);
					priceLabel.text = cannonLevel.Gold + "";
				}
			}
			fontSprite.gameObject.SetActive (true);
			priceFlagLabel.gameObject.SetActive(false);
			fontSprite.spriteName = "font-levelup";
		} else {
			// 没有本飞船的时候
			this.gameObject.SetActive (true);
			priceLabel.gameObject.SetActive (true);

			// 查找对应商品
			Goods goods = null;
			// Takes the first goods of cannon type whose item carries this cannon's Id; the same
			// scan runs in the module's ConfirmButton.
			foreach (Goods g in ResourcesMgr.Instance.GoodsList) {
				if (g.ItemType == ItemType.Cannon) {
					Item item = ResourcesMgr.Instance.GetItem(g.ItemId);
					if (item.CannonId == cannon.Id) {
						goods = g;
						break;
					}
				}
			}
			diamondSprite.gameObject.SetActive (false);
			if (goods.PaymentType == PaymentType.Gold) {
				goldSprite.gameObject.SetActive (true);
				priceFlagLabel.gameObject.SetActive(false);
			} else if (goods.PaymentType == PaymentType.Cash) {
				goldSprite.gameObject.SetActive (false);
				priceFlagLabel.gameObject.SetActive(true);
			}
			priceLabel.text = goods.Price.ToString ();
			fontSprite.gameObject.SetActive (true);
			fontSprite.spriteName = "font-buy-pink";
		}
	}

	public Cannon Cannon
	{
		get {
			return cannon;
		}
		set {
			cannon = value;
		}
	}

	public PlayerCannon PlayerCannon
	{
		get {
			return playerCannon;
		}
		set {
			playerCannon = value;
		}
	}

}
