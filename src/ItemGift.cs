/*
 * Holds item ids with their counts. Each read of ItemDic builds a new map keyed by the Item
 * objects that ResourcesMgr resolves.
 */
using System.Collections.Generic;

public class ItemGift {
	public IDictionary<int, int> ItemIdDic { get; set; }

	public IDictionary<Item, int> ItemDic {
		get {
			Dictionary<Item, int> dic = new Dictionary<Item, int>();
			foreach (KeyValuePair<int, int> pair in ItemIdDic) {
				dic.Add(ResourcesMgr.Instance.GetItem(pair.Key), pair.Value);
			}
			return dic;
		}
	}
}
