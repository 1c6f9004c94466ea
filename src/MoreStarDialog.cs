/*
 * Shows the stars a boss needs against the stars owned, e.g. Open(3, 10), and registers with
 * LevelChooseController while active.
 */
using UnityEngine;

// 星星不够, 不能挑战Boss
public class MoreStarDialog : MonoBehaviour {
	public UILabel label;

	public void Open(int haveStars, int needStars) {
		gameObject.SetActive(true);
		label.text = "需要" + needStars + "颗星星才能挑战Boss，\n现在有" + haveStars + "颗。";
	}

	public void Close() {
		gameObject.SetActive(false);
	}

	void OnEnable() {
		// Keyed by ToString(), so OnDisable removes the same entry.
		LevelChooseController.PutForbitDic(ToString(), 1);
	}

	void OnDisable() {
		LevelChooseController.RemoveForbitDic(ToString());
	}
}
