/*
 * Starts a cash purchase by passing the goods' pay code to the pay method of the current Android
 * activity, and keeps the loading indicator so either result can close it.
 */
using UnityEngine;

// 人民币支付: 计费代码交给手机, 结果回到同一物体 (AndroidMMReceiver) 上
public class AndroidPurchaseController : Singleton<AndroidPurchaseController> {
	//支付结果回来时关闭
	private Load load;

	public void PurchaseUseCash(Goods goods, Load load) {
		// A later purchase replaces the stored load; a null load is skipped here and in CloseLoad.
		this.load = load;
		if (load != null) {
			load.Open();
		}
		new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity").Call("pay", goods.PayCode);
	}

	void BuySucc(string payCode) {
		CloseLoad();
		Messenger.Broadcast("PurchaseSuccess");
	}

	// 未付款: 复活面板的倒计时由 AndroidMMReceiver 的 TimeContinue 继续
	void BuyFail(string payCode) {
		CloseLoad();
	}

	void CloseLoad() {
		if (load != null) {
			load.Close();
		}
	}
}
