/*
 * Writes Player.Level into the label only when Refresh is called.
 */
using UnityEngine;

// 玩家等级
public class LevelNumberController : MonoBehaviour {
	public UILabel label;

	public void Refresh() {
		label.text = Player.Instance.Level.ToString();
	}
}
