/*
 * Manages one page of three cannon cards in the role shop. Refresh fills the cards for a page
 * number from the cannon list by order. Show and Hide slide the cards in from the left or out to
 * it, one after another, using timed Invoke calls that share invokeIndex; each cancels the
 * other's pending calls. Show brings back only the cards Refresh filled. Hide ends by
 * deactivating the whole RoleShop.
 */
using UnityEngine;

public class RoleObjCollection:MonoBehaviour {
	// Use this for initialization

    private RoleObj[] roleObjs;
    private bool isInit;
    private int id;
    private RoleShop roleShop;
    private int invokeIndex;
    private bool[] isFilled;

    void Start () {
	    if (!isInit)
	    {
            roleObjs = gameObject.GetComponentsInChildren<RoleObj>();
            roleShop = GameObject.Find("/UIRoot/Camera").transform.Find("Panel/CenterAnchor/Shop/RoleShop").GetComponent<RoleShop>();
	        // Orders the child cards by object name; with three cards the first pass puts the
	        // smallest name in slot 0 and the second orders slots 1 and 2.
	        for (int i = 0; i <= roleObjs.Length - 2; i++)
	        {
                for (int j = 1; j <= roleObjs.Length - 1; j++)
                {
                    if (string.Compare(roleObjs[i].name, roleObjs[j].name) > 0)
                    {
                        RoleObj k = roleObjs[i];
                        roleObjs[i] = roleObjs[j];
                        roleObjs[j] = k;
                    }
                }
            }
            isInit = true;
        }
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

    public void Refresh(int id)
    {
        this.id = id;
	    if (!isInit)
	    {
	        Start();
	    }
	    int totalCount = ResourcesMgr.Instance.ShowCannonList.Count;
	    int count = 0;
	    isFilled = new bool[3];
	    // Page id covers cannon orders id*3+1 to id*3+3, e.g. page 1 shows orders 4, 5 and 6 in
	    // slots 0, 1 and 2; the loop stops at the end of the list.
	    for (int i = id * 3, j = 0; i < totalCount && j < 3; i++ , j++)
	    {
	        Cannon cannon = null;
	        foreach (Cannon cannon_ in ResourcesMgr.Instance.ShowCannonList)
	        {
	            if (cannon_.Order == i + 1)
	            {
	                cannon = cannon_;
	                break;
	            }
	        }
	        if (cannon == null)
	        {
	            roleObjs[i % 3].gameObject.SetActive(false);
	            count ++;
	            continue;
	        }
	        roleObjs[i % 3].Refresh(cannon);
	        isFilled[i % 3] = true;
	        count ++;
	    }
	    // When the list ends before the third slot, the slots from count up to 2 are hidden.
	    if (count < 3)
	    {
	        for (int i = 2; i >= count; i--)
	        {
	            roleObjs[i].gameObject.SetActive(false);
	        }
	    }
	}

    public RoleObj GetRoleObj(int index)
    {
        return roleObjs[index];
    }

    public RoleObj[] GetRoleObjs()
    {
        return roleObjs;
    }



    public void Show()
    {
        for (int i = 0; i < roleObjs.Length; i++)
        {
            Vector3 pos = roleObjs[i].transform.localPosition;
            // Each card is parked half a screen plus 500 units to the left and hidden, so ShowRole
            // can tween it back to x 0.
            roleObjs[i].transform.localPosition = new Vector3(-Screen.width / 2 - 500, pos.y, 0);
            roleObjs[i].gameObject.SetActive(false);
        }

        CancelInvoke();
        invokeIndex = 0;
        // The three calls fire 0.06 s apart, and each one reveals the next slot through
        // invokeIndex.
        Invoke("ShowRole", 0.06f);
        Invoke("ShowRole", 0.12f);
        Invoke("ShowRole", 0.18f);
    }

    public void Hide()
    {
        CancelInvoke();
        invokeIndex = 0;
        // The first card leaves at once and the other two follow 0.05 s apart; the shop is turned
        // off at 0.2 s, after the 0.1 s tweens have ended.
        HideRole();
        Invoke("HideRole", 0.05f);
        Invoke("HideRole", 0.1f);
        Invoke("InvokeCloseRoleShop", 0.2f);
    }

    private void ShowRole()
    {
        roleObjs[invokeIndex].gameObject.SetActive(isFilled[invokeIndex]);

        RoleObj roleObj = roleObjs[invokeIndex % roleObjs.Length];
        Vector3 pos = roleObj.transform.localPosition;
        TweenUtil.AddTweenPosition(roleObj.gameObject, new Vector3(-Screen.width / 2 - 500, pos.y, 0), new Vector3(0, pos.y, 0), 0.25f);
        invokeIndex++;
    }

    private void HideRole()
    {
        RoleObj roleObj = roleObjs[invokeIndex % roleObjs.Length];
        Vector3 pos = roleObj.transform.localPosition;
        TweenUtil.AddTweenPosition(roleObj.gameObject, new Vector3(pos.x, pos.y, 0), new Vector3(-Screen.width / 2 - 500, pos.y, 0), 0.1f);
        invokeIndex++;
    }

    private void InvokeCloseRoleShop()
    {
        roleShop.gameObject.SetActive(false);
    }
}
