/*
 * Shows a dialog for buying lives, priced from the goods record with id 43, which slides its body
 * in on Open and out on Close. Awake and Open share the isInit flag, so the lookups and listener
 * registration run once, whichever is called first. Close is also reachable through the
 * "BuyLiveDialogClose" message, which BuyLive broadcasts after a test-mode purchase. Outside test
 * mode the purchase goes to the cash purchase controller instead.
 */
using UnityEngine;

public class BuyLiveDialog : BaseDialog {
	private int price;
	private UILabel priceLabel;
	
	private GameObject bodyObj;
	private GameObject closeObj;
	private bool isInit;
	void Awake() {
		// Open calls Awake itself if Awake has not run yet, and the guard stops a second listener
		// registration.
		if(!isInit) {
			Goods goods = ResourcesMgr.Instance.GetGoods(43);
			price = (int)goods.Price;
			
			priceLabel = transform.Find("Body/Button/PriceLabel").GetComponent<UILabel>();
			priceLabel.text = "￥" + price;
			
			Body = transform.Find("Body").gameObject;
			CloseButton = transform.Find("CloseButton").gameObject;
			
			Messenger.AddListener("BuyLiveDialogClose", Close);
			
			isInit = true;
		}
		
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	void OnDestroy() {
		Messenger.RemoveListener("BuyLiveDialogClose", Close);
	}
	
	public void Open() {
		if(!isInit) {
			Awake ();
		}
		LevelChooseController.PutForbitDic(this.ToString(), 1);
		Vector3 pos = Body.transform.localPosition;
		// The start x is -Screen.width/2 - 500 (for a 1280-wide screen, -1140) and the end x is 0,
		// both at the body's current y.
		BodyShow(new Vector3(-Screen.width / 2 - 500, pos.y, 0),
				 new Vector3(0, pos.y, 0),
				 Vector3.zero, 0.2f, 0);
		gameObject.SetActive(true);
		PutToBaseDialogMgr();
	}
	
	public void Close() {
		LevelChooseController.RemoveForbitDic(this.ToString());
		BodyHide(Body.transform.localPosition,
				 new Vector3(-Screen.width/2 - 500, Body.transform.localPosition.y, 0),
				 0.2f);
		CloseButton.SetActive(false);
		RemoveFromBaseDialogMgr();
	}
	
	public void BuyLive() {
		Player player = Player.Instance;
		// When lives equal the cap, the purchase is refused and a message is shown instead.
		if(player.Live == player.MaxLiveAmount) {
			Messenger<string>.Broadcast("ShowDialog", "体力已经到达最大值，不能购买。");
			return;
		}
		
		Goods goods = ResourcesMgr.Instance.GetGoods(43);
	
		if(player.testMode) {
			player.GetPlayerDao ().BuyGoods(player, goods);
			// Broadcasting runs every listener of this message, including this dialog's Close,
			// rather than only closing this instance.
			Messenger.Broadcast("BuyLiveDialogClose");
		}
		else {
			AndroidPurchaseController.Instance.PurchaseUseCash(goods, null);
		}
	}
}
