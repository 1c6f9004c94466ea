/*
 * Turns its own GameObject on or off through two public calls.
 */
using UnityEngine;

// 挡住开始按钮, 体力飞行时不能再点
public class ShieldPlayButton : MonoBehaviour {
	public void OpenButton() {
		gameObject.SetActive(true);
	}

	public void CloseButton() {
		gameObject.SetActive(false);
	}
}
