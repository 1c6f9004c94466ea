/*
 * Shows the player's total stars over a ceiling computed from the highest chapter and stage
 * reached.
 */
using UnityEngine;

public class ChapterStar : MonoBehaviour {
	
	public UILabel label;
	private int maxLevel = 1;

	// Use this for initialization
	void Start () {
		Refresh ();
	}

	public void Refresh(){
		int maxChapterId = Player.Instance.MaxChapterId;
		label.text = Player.Instance.GetTotalStar () + "/" + ((maxChapterId - 1) * 3 + (Player.Instance.MaxStageId + 1) * 3);
	}
}
