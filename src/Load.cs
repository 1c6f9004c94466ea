/*
 * Shows a loading overlay that closes itself after 20 real seconds and opens a timeout dialog.
 */
using UnityEngine;

// 读取中提示, 长时间没有关闭则提示网络超时
public class Load : MonoBehaviour {
	public Dialog dialog;
	private float openTime;

	public void Open(int mode = 0) {
		gameObject.SetActive(true);
		// Real time since startup ignores the time scale, so a paused game still times out.
		openTime = Time.realtimeSinceStartup;
	}

	public void Close() {
		gameObject.SetActive(false);
	}

	void Update() {
		if (Time.realtimeSinceStartup - openTime > 20f) {
			Close();
			dialog.Open("网络连接超时，请检查网络");
		}
	}
}
