/*
 * Colours a row of life icons red for remaining lives and grey for used ones, using Player.Live.
 */
using UnityEngine;

// 体力条: 有体力的图标红色, 用掉的灰色
public class LiveInfosScript : MonoBehaviour {
	public UISprite[] lives;

	void Start() {
		Refresh();
	}

	public void Refresh() {
		for (int i = 0; i < lives.Length; i++) {
			lives[i].spriteName = i < Player.Instance.Live ? "live_red" : "live_grey";
		}
	}

	//刚用掉的那点体力的图标, 开始游戏时从这里飞出
	public UISprite GetLastRedLive() {
		// Clamped so that full lives, e.g. 5 of 5 icons, pick the last icon instead of index 5.
		return lives[Mathf.Min(Player.Instance.Live, lives.Length - 1)];
	}
}
