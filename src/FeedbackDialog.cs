/*
 * Shows a success line with the item's name from ResourcesMgr and the amount bought.
 */
using UnityEngine;

// 购买成功: 买到的道具和数量
public class FeedbackDialog : MonoBehaviour {
	public UILabel label;

	public void Open(int itemId, int amount) {
		gameObject.SetActive(true);
		label.text = "购买成功: " + ResourcesMgr.Instance.GetItem(itemId).Name + " x" + amount;
	}

	public void Close() {
		gameObject.SetActive(false);
	}
}
