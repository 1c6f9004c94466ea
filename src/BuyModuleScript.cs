/*
 * Moves the purchase panel to the origin when opened and back to the position saved at Start when
 * closed. It also refreshes the item list and title tabs when the chosen item type changes.
 */
using UnityEngine;

public class BuyModuleScript : BaseModuleScript {
	
	
	private Vector3 initPosition;
	private ItemType itemType;
	public GameObject itemInfoObj;
	public ItemInfoMgr itemInfoMgr;
	private ItemInfoMgr tmpItemInfoMgr;
	public TitleMgr titleMgr;
	
	// Use this for initialization
	void Start () {
		initPosition = gameObject.transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public override void Open() {
		transform.localPosition = Vector3.zero;
		gameObject.SetActive(true);
	}
	
	public override void Close() {
		transform.localPosition = initPosition;
		gameObject.SetActive(false);
	}
	
	public void ShowItemInfoList(ItemType itemType) {
		
		// Asking for the type already shown does nothing. Because the field starts at the enum's
		// default value, a first request for that value also skips the refresh.
		if(this.itemType != itemType) {
			this.itemType = itemType;
			itemInfoMgr.Refresh(itemType);
			titleMgr.Refresh(itemType);
		}
		
	}
}
