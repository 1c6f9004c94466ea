/*
 * Lists each item received as "name xcount" on its own line, and records the time of closing in
 * CloseTime.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// 获得奖励: 道具名和数量
public class BonusDialog : MonoBehaviour {
	public UILabel label;
	public DateTime CloseTime { get; private set; }

	public void Open(Dictionary<int, int> itemIdToCount) {
		gameObject.SetActive(true);
		string text = "";
		foreach (KeyValuePair<int, int> pair in itemIdToCount) {
			text += ResourcesMgr.Instance.GetItem(pair.Key).Name + " x" + pair.Value + "\n";
		}
		// The last newline is trimmed; an empty dictionary leaves the label blank.
		label.text = text.TrimEnd('\n');
	}

	public void Close() {
		gameObject.SetActive(false);
		CloseTime = DateTime.Now;
	}
}
