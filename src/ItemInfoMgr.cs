/*
 * Fills the buy panel's scroll list with an ItemInfo for each goods of a chosen type marked to
 * show in the shop. Refresh destroys the previous entries and the previous grid copy, clones the
 * template grid, and fills that fresh copy, so the original grid and the itemInfoObj template stay
 * untouched. The panel's position and clip offset are reset before and after filling.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemInfoMgr : MonoBehaviour {
	public GameObject itemInfoObj;
	public UIGrid grid;
	private UIGrid tmpGrid;
	public UIPanel panel;
	private Vector3 initPosition;
	private Vector4 initClipRange;
	public UIScrollView scrollView;
	
	
	
	private List<GameObject> itemInfoList = new List<GameObject>();
	// Use this for initialization
	void Start () {
		itemInfoObj.SetActive(false);
		initPosition = panel.transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void LoadItemInfoList(ItemType itemType) {
		// Without a grid copy there is nowhere to place entries, so the call goes through Refresh,
		// which makes a copy and calls back here.
		if(tmpGrid == null) {
			Refresh(itemType);
			return;
		}
		List<Goods> goodsList = ResourcesMgr.Instance.GoodsList;
		foreach(Goods goods in goodsList) {
			if(goods.ItemType == itemType && goods.ShowInShop) {
				GameObject obj = Instantiate(itemInfoObj, itemInfoObj.transform.localPosition, itemInfoObj.transform.localRotation) as GameObject;
				obj.transform.parent = tmpGrid.transform;
				obj.transform.localScale = itemInfoObj.transform.localScale;
				obj.SetActive(true);
				ItemInfo itemInfo = obj.GetComponent<ItemInfo>();
				itemInfo.SetGoods(goods);
				itemInfoList.Add(obj);
			}
		}
		// Reposition lays out the new entries at once instead of waiting for a later frame.
		tmpGrid.Reposition();
		
	}
	
	public void Refresh(ItemType itemType) {
		DestoryItemInfoList();
		initPanel();
		GameObject tmpObj = Instantiate(grid.gameObject);
		// The copy is placed under the same parent with the grid's local position and scale, so it
		// takes the grid's spot.
		tmpObj.transform.parent = grid.transform.parent;
		tmpObj.transform.localPosition = grid.transform.localPosition;
		tmpObj.transform.localScale = grid.transform.localScale;
		
		tmpGrid = tmpObj.GetComponent<UIGrid>();
	
		LoadItemInfoList(itemType);
		initPanel();
	}
	
	public void DestoryItemInfoList() {
		foreach(GameObject go in itemInfoList) {
			Destroy(go);
		}
		
		itemInfoList.Clear();
		
		// The grid copy is destroyed along with any children it still holds.
		if(tmpGrid != null) {
			Destroy(tmpGrid.gameObject);
		}
	}
	
	private void initPanel() {
		// Restoring the position saved in Start and zeroing the clip offset together return a
		// scrolled panel to its starting view.
		panel.transform.localPosition = initPosition;
		panel.clipOffset = Vector2.zero;
	}
}
