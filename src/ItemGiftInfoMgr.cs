/*
 * Lists the gift packs marked to show in the shop by cloning the ItemGiftInfo template into a
 * grid, and keeps a gold label in step with the player. Tapping a pack buys it at once through the
 * player DAO, expands each bought gift into its contained items, and opens the bonus dialog with
 * the totals. OpenGoldDialog swaps this panel for the gold shop.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemGiftInfoMgr : MonoBehaviour {
	public ItemGiftInfo itemGiftInfo;
	public UIGrid grid;
	public GoldItemMgr goldItemMgr;
	public BonusDialog bonus;
	public UILabel goldAmountLabel;
	
	private List<ItemGiftInfo> itemGiftList = new List<ItemGiftInfo>();
	
	// Use this for initialization
	void Start () {
		Refresh();
	}
	
	// Update is called once per frame
	void Update () {
		// The label is rewritten every frame while the player flags gold as changed; the flag is
		// not cleared here.
		if (Player.Instance.needRefreshGold) goldAmountLabel.text = Player.Instance.Gold+"";
	}
	
	public void Refresh() {
		List<Goods> goodsList = ResourcesMgr.Instance.GoodsList;
		itemGiftInfo.gameObject.SetActive(false);
		foreach(Goods goods in goodsList) {
			if(goods.ItemType == ItemType.ItemGift && goods.ShowInShop) {
				// Cloning the component clones its whole GameObject. After parenting, the copy
				// takes the template's world position so it lines up before the grid repositions.
				ItemGiftInfo itemGiftInfo = Instantiate(this.itemGiftInfo, this.itemGiftInfo.transform.localPosition, this.itemGiftInfo.transform.localRotation) as ItemGiftInfo;
				itemGiftInfo.transform.parent = grid.transform;
				itemGiftInfo.transform.position = this.itemGiftInfo.transform.position;
				itemGiftInfo.transform.localScale = this.itemGiftInfo.transform.localScale;
				itemGiftInfo.gameObject.SetActive(true);
				
				itemGiftInfo.Goods = goods;
				itemGiftInfo.Refresh();
				itemGiftList.Add(itemGiftInfo);
			}
		}
		
		goldAmountLabel.text = Player.Instance.Gold+"";
		grid.repositionNow = true;
	}
	
	public void OnTap(TapGesture e) {
		GameObject obj = e.Selection;
		// Taps are ignored while the bonus dialog is open.
		if(obj != null && obj.GetComponent<ItemGiftInfo>() != null && !bonus.gameObject.activeSelf) {
			TimeSpan timeSpan = DateTime.Now - bonus.CloseTime;
			// Taps are also ignored for 0.2 seconds after the dialog closes, which keeps a tap
			// that lands just after closing from buying again.
			if(timeSpan.TotalSeconds < 0.2) {
				return;
			}
			ItemGiftInfo info = obj.GetComponent<ItemGiftInfo>();
			Debug.Log(info.Goods.Name);
			
			Player player = Player.Instance;
			Dictionary<int, int> dict = player.GetPlayerDao().BuyGoods(player, info.Goods);
			
			Dictionary<int, int> goldDict = new Dictionary<int, int>();
			// Each bought item id and count is expanded through its gift's contents. For example,
			// one gift bought twice that holds item 1 x100 and item 2 x5 gives {1:200, 2:10}, and
			// amounts for the same item from several gifts are added together.
			foreach(KeyValuePair<int, int> pair in dict) {
				ItemGift itemGift = ResourcesMgr.Instance.GetItemGiftByItemId(pair.Key);
				foreach(KeyValuePair<int, int> itemPair in itemGift.ItemIdDic) {
					if(goldDict.ContainsKey(itemPair.Key)) {
						goldDict[itemPair.Key] += itemPair.Value * pair.Value;
					}
					else {
						goldDict.Add(itemPair.Key, itemPair.Value * pair.Value);
					}
				}
			}
			
			bonus.Open(goldDict);
		}
	}
	
	public void Close() {
		gameObject.SetActive(false);
	}
	
	public void Open() {
		gameObject.SetActive(true);
	}
	
	public void OpenGoldDialog() {
		goldItemMgr.gameObject.SetActive(true);	
		gameObject.SetActive(false);
	}
	
}
