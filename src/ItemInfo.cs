/*
 * Shows one purchasable goods entry in the buy panel. Start fills the row from the Goods that
 * ItemInfoMgr set, loads its picture from persistent storage, and shows a diamond or cash icon by
 * payment type. Buy sends cash goods straight to the purchase controller. Other goods go through a
 * NetThreadProcessor whose worker delegate calls the player DAO, whose success delegate refreshes
 * the gold, diamond and live displays and opens a feedback dialog, and whose dialog delegate opens
 * the buy module.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using MiniJSON;
using UnityEngine;

public class ItemInfo : MonoBehaviour {
	public UILabel amountLabel;
	public UILabel freeAmountLabel;
	public UISprite diamondSprite;
	public UISprite moneySprite;
	public UILabel priceLabel;
	
	private Goods goods;
	
	public GoldInfosScript goldInfos;
	public DiamondInfosScript diamondInfos;
	public LiveInfosScript liveInfos;
	public LiveInfos liveInfo;
	public BuyModuleScript buyModuleScript;
	public Dialog dialog;
	public ResponseException responseException;
	public Load load;
	
	private bool isSucc;
	private bool closeLoad;
	public UITexture texture;
	public FeedbackDialog feedbackDialog;
	
	private NetThreadProcessor processor = new NetThreadProcessor();
	
	// Use this for initialization
	void Start () {
		if(goods != null) {
			// The file is read from persistentDataPath plus the image name and ".png"; for
			// example, image "pack1" reads ".../pack1.png".
			LoadImgs.LoadPersistentDataPathImg(goods.Img, Application.persistentDataPath + "/" + goods.Img+".png", texture);
			amountLabel.text = "X " + goods.Amount;
			// FreeGive is shown as a percentage; for example, 20 displays "20%".
			freeAmountLabel.text = goods.FreeGive + "%";
			// For payment types other than Diamond and Cash, both icons keep their prefab state.
			switch(goods.PaymentType) {
				case PaymentType.Diamond:
				diamondSprite.gameObject.SetActive(true);
				moneySprite.gameObject.SetActive(false);
				break;
				case PaymentType.Cash:
				diamondSprite.gameObject.SetActive(false);
				moneySprite.gameObject.SetActive(true);
				break;
			}
			priceLabel.text = goods.Price + "";
		}
		
		
		SoundMgr.Instance.LoadSound("buyButton");
	}
	
	void OnDestroy() {
		
	}
	
	void OnPurchaseSuccess() {
		
	}
	
	void OnPurchaseFailed() {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Drives the processor from the main thread once per frame.
		processor.Process();
	}

	public void SetGoods(Goods goods) {
		this.goods = goods;
	}
	
	public void Buy() {
		if(goods.PaymentType == PaymentType.Cash) {
			AndroidPurchaseController.Instance.PurchaseUseCash(goods, load);
			return;
		}
		
		
		// This item keeps one processor, and every Buy call reassigns its fields and delegates, so
		// the latest call's settings are the ones used.
		processor.dialog = dialog;
		processor.load = load;
		SoundMgr.Instance.PlaySound("buyButton", false);
		processor.dialogProcess = delegate() {
			ItemType itemType = ItemType.Gold;
			// Diamond-priced goods open the buy module on the diamond type, and all others on
			// gold.
			if(goods.PaymentType == PaymentType.Diamond) {
				itemType = ItemType.Diamond;
			}
			buyModuleScript.OpenModule(Module.BuyModule, itemType);
		};
		
		processor.succProcess = delegate() {
			goldInfos.Refresh();
			diamondInfos.Refresh();
			liveInfos.Refresh();
			liveInfo.Refresh();
			feedbackDialog.Open(goods.ItemId, goods.Amount);
		};
		
		// The DAO purchase is the only work in this delegate; the display refreshes are kept in
		// succProcess.
		processor.threadProcess = delegate() {
			Player player = Player.Instance;
			player.GetPlayerDao().BuyGoods(player, goods);
		};
		
		// This must come after every field and delegate above is set, since it starts the
		// processing that uses them.
		processor.OpenLoadAndStartThread();
	}
	

	
	IEnumerator LoadImg() {
		string filePath = "jar:file://" + Application.dataPath + "!/assets/pay_diamond.png";
		WWW www = new WWW(filePath);  
		yield return www;
		
		
		Player player = Player.Instance;
		
		string url = "http://" + player.payserverIp + ":" + player.payserverPort +"/project-queryserver/query?openid=" + player.PlatformId + "&openkey=" + player.AccessToken + "&pf=" + player.Pf + "&pfkey=" + player.PfKey + "&pay_token=" + player.PayToken + "&goods_id=" + goods.Id + "&id=" + player.Id;
		Debug.Log("buy goods url, goods_id: " + goods.Id);
		load.Open(1);
		WWW w = new WWW(url);
		yield return w;
		load.Close();
		string response = UTF8Encoding.UTF8.GetString(w.bytes);
		Debug.Log("response: " + response);
		
		Dictionary<string, object> dict = Json.Deserialize(response) as Dictionary<string, object>;
		
		
		try{  
			string env = "release";      //release / test
			
			
			if(ResourcesMgr.Instance.TestMode) {
				env = "test";
			}
			
			//所以需要在你的Activity中把你当前的授权数据返回给我们的unity管理的SDK；调用的方式为（传完返回数据之后我们会把支付窗口弹出来）：
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity")) {
					string testTokenUrl = (string)dict["url_params"];
					jo.Call ("openTencentPay", jo, player.PlatformId, player.AccessToken, player.PayToken, player.Pf, player.PfKey, testTokenUrl, "1", "openid", "kp_actoken", www.bytes);
				}
			}  
		} catch(Exception ex) {  
			Exception inner = ex;  
			
			Debug.Log("zuma pay has exception: " + inner.Source + " " + inner.Message + " " + inner.StackTrace);
		}
	}
}
