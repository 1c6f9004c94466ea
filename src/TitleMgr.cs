/*
 * Gives three shop title buttons their item types at Start and highlights one on Refresh. Refresh
 * sets all three to Unchoice and then the button for the given type to Choice. Only Diamond, Gold
 * and Live map to a button.
 */
using UnityEngine;

public class TitleMgr : MonoBehaviour {

	public BuyModuleTitleButtonScript liveButton;
	public BuyModuleTitleButtonScript goldButton;
	public BuyModuleTitleButtonScript diamondButton;
	
	void Start () {
		liveButton.ItemType = ItemType.Live;
		goldButton.ItemType = ItemType.Gold;
		diamondButton.ItemType = ItemType.Diamond;
	}

	void Update () {
	
	}

	public void Refresh (ItemType itemType) {
		BuyModuleTitleButtonScript choiceButton = null;
		switch (itemType) {
		case ItemType.Diamond :
			choiceButton = diamondButton;
			break;
		case ItemType.Gold :
			choiceButton = goldButton;
			break;
		case ItemType.Live :
			choiceButton = liveButton;
			break;
		}
		// Clearing all three first removes the highlight from the button chosen by the previous
		// Refresh.
		liveButton.Refresh (TitleButtonStatus.Unchoice);
		goldButton.Refresh (TitleButtonStatus.Unchoice);
		diamondButton.Refresh (TitleButtonStatus.Unchoice);
		choiceButton.Refresh (TitleButtonStatus.Choice);
	}

}
