/*
 * Shows lives as current over maximum, e.g. 3/5, when it starts.
 */
using UnityEngine;

// 体力数
public class LiveInfos : MonoBehaviour {
	public UILabel label;

	void Start() {
		Refresh();
	}

	public void Refresh() {
		label.text = Player.Instance.Live + "/" + Player.Instance.MaxLiveAmount;
	}
}
