/*
 * Builds the bag dialog's 4-by-4 grid of item slots from the player's item dictionary. OpenBag
 * initializes the dialog, rebuilds the slots through SetUp, opens the dialog and registers it with
 * LevelChooseController; CloseBag undoes the last two of these steps. SetUp clones the propPre
 * template once per slot, hands each clone its item (null for an empty slot), then places the
 * clones at fixed grid coordinates. Clear destroys the clones from the previous opening, so
 * reopening the bag does not stack slots.
 */
using UnityEngine;
using Fabric;
using System.Collections.Generic;
using System;


public class BagMgr : BaseDialog {

    public Prop propPre;
    
    private List<PlayerItem> playerItemList = new List<PlayerItem>();
    private List<Prop> propList = new List<Prop>();
    private List<PlayerItem> allPlayerItemList = new List<PlayerItem>();
    public GameObject grid;
    public GameObject bagObj;
    private bool isInited = false;
    private float pointY;

    /// <summary>
    /// Always produces exactly 16 slots: fewer items are padded with null entries, and more items
    /// are cut off.
    /// </summary>
    public void SetUp() {
        Clear();
        Dictionary<int, PlayerItem> playerItemDic = Player.Instance.GetPlayerItemDic();
        foreach (KeyValuePair<int, PlayerItem> d in playerItemDic) {
            playerItemList.Add(d.Value);
        }
        if (playerItemList.Count <= 16) {
            for (int i = 0; i < playerItemList.Count; i++) {
                allPlayerItemList.Add(playerItemList[i]);
            }
            for (int i = playerItemList.Count; i < 16; i++) {
                allPlayerItemList.Add(null);
            }
        } else {
            // 背包只有 16 格, 道具超过 16 种时显示前 16 种
            allPlayerItemList.AddRange(playerItemList.GetRange(0, 16));
        }

        // Each clone takes the template's local scale and position after being reparented to the
        // grid. The layout loop below then overwrites its position.
        foreach (PlayerItem playerItem in allPlayerItemList) {
            GameObject obj = Instantiate(propPre.gameObject);
            obj.transform.parent = grid.transform;
            obj.transform.localScale = propPre.transform.localScale;
            obj.transform.localPosition = propPre.transform.localPosition;
            obj.SetActive(true);
            Prop prop = obj.GetComponent<Prop>();
            prop.SetUp(playerItem);
            
            propList.Add(prop);
        }
        // The template is hidden only after cloning. Clones are activated explicitly, so a
        // template that is already hidden on later openings still yields visible slots.
        propPre.gameObject.SetActive(false);

        for (int i = 0; i < propList.Count; i++)
        {
            // Slot index i maps to row i / 4 and column i % 4. For example, slot 6 is row 1,
            // column 2, and lands at (59.61, 34.7). With at most 16 slots the row never exceeds 3,
            // so pointY is always set.
            int row = i / 4;
            int column = i % 4;
            switch (row)
            {
                case 0:
                    pointY = 148.4f;
                    break;
                case 1:
                    pointY = 34.7f;
                    break;
                case 2:
                    pointY = -76.7f;
                    break;
                case 3:
                    pointY = -190.6f;
                    break;
            }

            switch (column)
            {
                case 0:
                    propList[i].transform.localPosition = new Vector3(-172.8f, pointY, 0);
                    break;
                case 1:
                    propList[i].transform.localPosition = new Vector3(-57.6f, pointY, 0);
                    break;
                case 2:
                    propList[i].transform.localPosition = new Vector3(59.61f, pointY, 0);
                    break;
                case 3:
                    propList[i].transform.localPosition = new Vector3(175.15f, pointY, 0);
                    break;
            }
        }
    }

    /// <summary>
    /// The null check skips clones that were already destroyed elsewhere. All three lists are then
    /// emptied so that SetUp starts fresh.
    /// </summary>
    private void Clear() {
        foreach (Prop p in propList) {
            if (p != null) {
                Destroy(p.gameObject);
            }
        }
        playerItemList.Clear();
        propList.Clear();
        allPlayerItemList.Clear();
    }


    void Awake() {
        // isInited prevents the Body lookup from repeating when OpenBag calls Awake directly.
        if (!isInited) {
            Body = transform.Find("Body").gameObject;

            isInited = true;
        }
    }
	// Use this for initialization
	void Start () {
	
	}
	
    public void OpenBag() {
        if (!isInited) {
            Awake();
        }
        SetUp();
        Open();
        // The dialog registers under its ToString() value with 1, and CloseBag removes that same
        // key, so both calls must be made on the same instance.
        LevelChooseController.PutForbitDic(this.ToString(), 1);
    }

    public void CloseBag() {
        Close();
        LevelChooseController.RemoveForbitDic(this.ToString());
        
    }
}
