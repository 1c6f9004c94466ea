/*
 * Acts as one title tab of the purchase panel. Clicking it asks the linked BuyModuleScript to show
 * goods of the tab's item type, and Refresh swaps between the chosen and unchosen background and
 * label.
 */
using UnityEngine;

public class BuyModuleTitleButtonScript : MonoBehaviour {
	private ItemType itemType;
	public UIButton button;
	public UISprite choiceBackground;
	public UISprite unchoiceBackground;
	public UILabel choiceLabel;
	public UILabel unchoiceLabel;
	
	public BuyModuleScript buyModuleScript;
	
	public ItemType ItemType {
		get {
			return itemType;
		}
		set {
			itemType = value;
		}
	}
	
	// Use this for initialization
	void Start () {
		Refresh(TitleButtonStatus.Unchoice);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// Exactly one of the two sprite and label pairs stays active, and the button's tween target
	/// follows the visible background so press effects act on what is shown.
	/// </summary>
	public void Refresh(TitleButtonStatus status) {
		if(status == TitleButtonStatus.Choice) {
			button.tweenTarget = choiceBackground.gameObject;
			choiceBackground.gameObject.SetActive(true);
			choiceLabel.gameObject.SetActive(true);
			unchoiceBackground.gameObject.SetActive(false);
			unchoiceLabel.gameObject.SetActive(false);
		}
		else {
			button.tweenTarget = unchoiceBackground.gameObject;
			choiceBackground.gameObject.SetActive(false);
			choiceLabel.gameObject.SetActive(false);
			unchoiceBackground.gameObject.SetActive(true);
			unchoiceLabel.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Only reports the type; whether the tab looks chosen is set by whoever calls Refresh.
	/// </summary>
	void OnClick() {
		buyModuleScript.ShowItemInfoList(itemType);
	}
}
