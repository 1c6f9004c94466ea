/*
 * Shows the player's gold in a label. It draws once at start, then again every frame while
 * Player.needRefreshGold is set.
 */
using UnityEngine;

// 金币数
public class GoldInfosScript : MonoBehaviour {
	public UILabel label;

	void Start() {
		Refresh();
	}

	void Update() {
		if (Player.Instance.needRefreshGold) Refresh();
	}

	public void Refresh() {
		label.text = Player.Instance.Gold.ToString();
	}
}
