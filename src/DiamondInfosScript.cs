/*
 * Shows the player's diamond count at Start and on each Refresh.
 */
using UnityEngine;

// 钻石数
public class DiamondInfosScript : MonoBehaviour {
	public UILabel label;

	void Start() {
		Refresh();
	}

	public void Refresh() {
		label.text = Player.Instance.Diamond.ToString();
	}
}
