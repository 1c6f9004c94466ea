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
		BuyModuleTitleButtonScript item = null;
		switch (itemType) {
		case ItemType.Diamond :
			item = diamondButton;
			break;
		case ItemType.Gold :
			item = goldButton;
			break;
		case ItemType.Live :
			item = liveButton;
			break;
		}
		liveButton.Refresh (TitleButtonStatus.Unchoice);
		goldButton.Refresh (TitleButtonStatus.Unchoice);
		diamondButton.Refresh (TitleButtonStatus.Unchoice);
		item.Refresh (TitleButtonStatus.Choice);
	}

}
