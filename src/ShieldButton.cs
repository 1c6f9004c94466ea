/*
 * Shows or hides its own GameObject through two public calls.
 */
using UnityEngine;

// 全屏遮挡, 挡住后面的按钮
public class ShieldButton : MonoBehaviour {
	public void OpenShieldButton() {
		gameObject.SetActive(true);
	}

	public void CloseShieldButton() {
		gameObject.SetActive(false);
	}
}
