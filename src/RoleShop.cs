/*
 * Builds and runs the swipeable cannon shop. Start clones a template page once for every three
 * cannons into a centred grid, and Open resets the scroll to the first page and slides its cards
 * in. Pages change by dragging, by the arrow buttons, or by taps that FingerGestures delivers to
 * OnTap. The arrows are updated both when centring finishes and after each click. ChoiceOrderId
 * remembers which card has the selection frame, and the RefreshRoleShop message redraws every
 * page.
 */
using System;
using UnityEngine;

public class RoleShop : BaseDialog
{

    private RoleObjCollection initRoleObjCollection;
    private RoleObjCollection[] roleObjCollections;
    /// <summary>
    /// Order of the cannon whose card shows the selection frame; 0 means none, and Refresh resets
    /// it to 0 before redrawing.
    /// </summary>
    private int choiceOrderId;

    private UICenterOnChild centerOnChild;
    private UIScrollView scrollView;
    private UIButton leftButton;
    private UIButton rightButton;

    private ScreenRaycaster screenRaycaster;
    /// <summary>
    /// Start runs its body only once; Open calls it directly if Unity has not done so yet.
    /// </summary>
    private bool isInit;

    void Awake()
    {
        Messenger.AddListener("RefreshRoleShop", Refresh);
    }

    void OnDestroy()
    {
        Messenger.RemoveListener("RefreshRoleShop", Refresh);
    }

    void Start()
    {
        if (!isInit)
        {
            isInit = true;
            initRoleObjCollection = transform.Find("RoleObjCollection").GetComponent<RoleObjCollection>();
            centerOnChild = transform.Find("RoleObjMgr/Grid").GetComponent<UICenterOnChild>();
            scrollView = transform.Find("RoleObjMgr").GetComponent<UIScrollView>();
            leftButton = transform.Find("Keys/LeftButton").GetComponent<UIButton>();
            rightButton = transform.Find("Keys/RightButton").GetComponent<UIButton>();

            int totalCount = ResourcesMgr.Instance.ShowCannonList.Count;
            // The page count is the cannon count divided by three, rounded up, e.g. 7 cannons need
            // 3 pages.
            int roleObjCollectionCount = totalCount % 3 == 0 ? totalCount / 3 : totalCount / 3 + 1;
            roleObjCollections = new RoleObjCollection[roleObjCollectionCount];
            // Each clone is named RoleObjCollection plus its 1-based number, which onFinished
            // relies on, and is filled for its page; the grid is then told to reposition.
            for (int i = roleObjCollectionCount - 1; i >= 0; i--)
            {
                GameObject go = Instantiate(initRoleObjCollection.gameObject);
                go.SetActive(true);
                go.transform.parent = centerOnChild.transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                roleObjCollections[i] = go.GetComponent<RoleObjCollection>();
                roleObjCollections[i].name = "RoleObjCollection" + (i + 1);
                roleObjCollections[i].Refresh(i);
                centerOnChild.GetComponent<UIGrid>().repositionNow = true;
            }
            // The template stays in the hierarchy but inactive, so it never appears as a page.
            initRoleObjCollection.gameObject.SetActive(false);
            // After the grid centres on a page, the arrows follow the page name: the first page
            // shows only right, the last only left, and any other page shows both; with one page
            // nothing changes here.
            centerOnChild.onFinished = delegate
                                           {
                                               GameObject centeredObject = centerOnChild.centeredObject;
                                               if (centeredObject != null && roleObjCollections.Length > 1)
                                               {
                                                   if (centeredObject.name.Equals("RoleObjCollection1"))
                                                   {
                                                       leftButton.gameObject.SetActive(false);
                                                       rightButton.gameObject.SetActive(true);
                                                   }
                                                   else if (centeredObject.name.Equals("RoleObjCollection" +
                                                                                   roleObjCollections.Length))
                                                   {
                                                       leftButton.gameObject.SetActive(true);
                                                       rightButton.gameObject.SetActive(false);
                                                   }
                                                   else
                                                   {
                                                       leftButton.gameObject.SetActive(true);
                                                       rightButton.gameObject.SetActive(true);
                                                   }
                                               }
                                           };
            centerOnChild.Recenter();

            screenRaycaster = transform.GetComponent<ScreenRaycaster>();
            // Tap gestures are raycast through the UI camera.
            screenRaycaster.Cameras = new Camera[] { GameObject.Find("/UIRoot/Camera").GetComponent<Camera>() };

            if (roleObjCollections.Length > 1)
            {
                leftButton.gameObject.SetActive(false);
                rightButton.gameObject.SetActive(true);
            }
            else
            {
                leftButton.gameObject.SetActive(false);
                rightButton.gameObject.SetActive(false);
            }

            // The pages are drawn once, then the shop is hidden until Open shows it.
            Refresh();
            gameObject.SetActive(false);
        }
    }

    void Update()
    {

    }

    public void Close()
    {
        // Only the centred page animates out, and its Hide deactivates the shop afterwards.
        centerOnChild.centeredObject.GetComponent<RoleObjCollection>().Hide();
        LevelChooseController.RemoveForbitDic(this.ToString());
        RemoveFromBaseDialogMgr();
    }

    public void Open()
    {
        LevelChooseController.PutForbitDic(this.ToString(), 1);
        gameObject.SetActive(true);
        if (!isInit)
        {
            Start();
            gameObject.SetActive(true);
        }
        if (roleObjCollections.Length > 1)
        {
            scrollView.SetDragAmount(0, 0, false);
            centerOnChild.Recenter();
            ShowClickButton(0);
        }
        // Cards on every page except the first are set to x 0, because only page 0 slides in
        // through Show.
        for (int i = 1; i < roleObjCollections.Length; i++)
        {
            for (int j = 0; j < roleObjCollections[i].GetRoleObjs().Length; j++)
            {
                Vector3 pos = roleObjCollections[i].GetRoleObj(j).gameObject.transform.localPosition;
                roleObjCollections[i].GetRoleObj(j).gameObject.transform.localPosition = new Vector3(0, pos.y, 0);
            }
        }
        roleObjCollections[0].Show();
        PutToBaseDialogMgr();
    }

    public int ChoiceOrderId
    {
        get { return choiceOrderId; }
        set { choiceOrderId = value; }
    }

    public RoleObj GetRoleObject(int index)
    {
        return roleObjCollections[(index - 1)/3].GetRoleObj((index - 1)%3);
    }

    public void Refresh()
    {
        choiceOrderId = 0;
        for (int i = 0; i < roleObjCollections.Length; i++)
        {
            roleObjCollections[i].Refresh(i);
        }
    }


    /// <summary>
    /// The left arrow shows for any page after the first and the right arrow for any page before
    /// the last.
    /// </summary>
    private void ShowClickButton(int i)
    {
        if (i > 0)
        {
            leftButton.gameObject.SetActive(true);
        }
        else
        {
            leftButton.gameObject.SetActive(false);
        }
        if (i < roleObjCollections.Length - 1)
        {
            rightButton.gameObject.SetActive(true);
        }
        else
        {
            rightButton.gameObject.SetActive(false);
        }
    }

    public void LeftClick()
    {
        RoleObjCollection roleObjCollection = centerOnChild.centeredObject.GetComponent<RoleObjCollection>();
        int id = 0;
        // If the centred object matches no page, id stays 0.
        for (int i = 0; i < roleObjCollections.Length; i++)
        {
            if (roleObjCollection == roleObjCollections[i])
            {
                id = i;
            }
        }

        // The page index becomes a drag fraction over pageCount minus 1, e.g. with 3 pages,
        // stepping left from page 2 gives 1/2 = 0.5; the divisor is kept at 1 or more so that a
        // single page does not divide by zero.
        int denominatior = roleObjCollections.Length - 1;
        denominatior = denominatior > 0 ? denominatior : 1;
        scrollView.SetDragAmount((float) (id - 1)/denominatior, 1, false);
        centerOnChild.Recenter();
        ShowClickButton(id - 1);
    }

    public void RightClick()
    {
        RoleObjCollection roleObjCollection = centerOnChild.centeredObject.GetComponent<RoleObjCollection>();
        int id = 0;
        for (int i = 0; i < roleObjCollections.Length; i++)
        {
            if (roleObjCollection == roleObjCollections[i])
            {
                id = i;
            }
        }

        int denominatior = roleObjCollections.Length - 1;
        denominatior = denominatior > 0 ? denominatior : 1;
        // Same as LeftClick one page to the right, e.g. page 0 of 3 gives 1/2 = 0.5.
        scrollView.SetDragAmount((float) (id + 1)/denominatior, 1, false);
        centerOnChild.Recenter();
        ShowClickButton(id + 1);
    }

    private void OnTap(TapGesture e)
    {
        if (e.Selection != null)
        {
            string name = e.Selection.name;
            if (name.Contains("RoleObjCollection"))
            {
                // Tap height relative to the screen centre picks a card. The band is 247 units on
                // a 960-pixel-high screen and scales with Screen.height; at 960 its integer half
                // is 123, so taps more than 123 pixels above centre pick slot 0, those between
                // -123 and 123 pick slot 1, and lower taps pick slot 2.
                float y = e.Position.y;
                int height = 212 * Screen.height / 960;
                float offsetY = y - Screen.height / 2;
                height += 35 * Screen.height / 960;
                RoleObjCollection roleObjCollection = centerOnChild.centeredObject.GetComponent<RoleObjCollection>();
                if (offsetY > height / 2)
                {
                    roleObjCollection.GetRoleObj(0).Select();
                }
                else if (offsetY <= height / 2 && offsetY > -height / 2)
                {
                    roleObjCollection.GetRoleObj(1).Select();
                }
                else
                {
                    roleObjCollection.GetRoleObj(2).Select();
                }
            }
            else if (name.Contains("LeftButton"))
            {
                LeftClick();
            }
            else if (name.Contains("RightButton"))
            {
                RightClick();
            }
        }
    }
}
