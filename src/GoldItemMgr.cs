/*
 * Builds the gold shop list by copying the inactive template goldItemPar into one GoldItem for
 * each goods entry with ItemId 1 that is marked to show in the shop. The list is rebuilt on each
 * Open. If no BonusDialog is assigned, one is made from a prefab, and the items use it to show
 * what a test purchase gave. Close, also reachable through the "GoldItemMgrClose" message, resets
 * the time scale.
 */
using System.Collections.Generic;
using UnityEngine;

public class GoldItemMgr : MonoBehaviour {
	public GameObject goldItemPar;
	public UIGrid grid;
	public UIPanel panel;
	private List<GameObject> goldItemList = new List<GameObject>();
	public BonusDialog bonus;
	
	// Use this for initialization
	void Start () {
		// The template is hidden so only its copies, each activated separately, appear in the
		// grid.
		goldItemPar.SetActive(false);
		
		if(bonus == null) {
			// The dialog is parented here with zero position and unit scale, so it sits centered
			// in this panel.
			GameObject obj = Instantiate(Resources.Load("Prefabs/BonusDialog")) as GameObject;
			obj.transform.parent = gameObject.transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
			bonus = obj.GetComponent<BonusDialog>();
		}
		
		Messenger.AddListener("GoldItemMgrClose", Close);
		
		Refresh();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	private void Refresh() {
		// Old entries are destroyed first, so repeated refreshes do not stack duplicates.
		Clear();

		List<Goods> goodsList = ResourcesMgr.Instance.GoodsList;
		foreach(Goods goods in goodsList) {
			if(goods.ItemId == 1 && goods.ShowInShop) {
				GameObject obj = Instantiate(goldItemPar, goldItemPar.transform.localPosition, goldItemPar.transform.localRotation) as GameObject;
				obj.transform.parent = grid.transform;
				obj.transform.localScale = goldItemPar.transform.localScale;
				obj.SetActive(true);
				
				GoldItem item = obj.GetComponent<GoldItem>();
				item.SetGoods(goods);
				item.goldItemMgr = this;
				
				goldItemList.Add(obj);
			}
		}
		
		// Asks the grid to lay out the new children on its next update rather than at once.
		grid.repositionNow = true;
		panel.Refresh();
	}
	
	private void Clear() {
		foreach(GameObject obj in goldItemList) {
			Destroy(obj);
		}
		goldItemList.Clear();
		
	}
	
	public void Open() {
		gameObject.SetActive(true);
		Refresh();
	}
	
	public void Close() {
		gameObject.SetActive(false);
		// Setting Time.timeScale to 1 makes play run at normal speed after closing, even if it had
		// been slowed or paused.
		Time.timeScale = 1.0f;
	}
	
	public void OnDestroy() {
		Messenger.RemoveListener("GoldItemMgrClose", Close);
	}
}
