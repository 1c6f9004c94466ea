/*
 * Sets up the main-menu gift and shop buttons once the scene starts: both cannon icons show the
 * equipped cannon, the lucky and star gift buttons are shown or hidden, and the star and
 * stage-count gift dialogs are scheduled to open 0.8 seconds later. Every gift type goes through
 * OpenGiftDilog, which passes a type number to the shared BuyGiftDialog. It also fills the
 * seven daily reward cells.
 */
using System;
using UnityEngine;
public class LocalButtonMgr:MonoBehaviour
{
    private BuyGiftDialog buyGiftDialog;
    private GameObject luckyButtonObj;
    private GameObject starButtonObj;
    private GameObject roleShopButtonObj;
    //个人信息里的人头
    private GameObject headSpriteObj;
    void Start()
    {
        luckyButtonObj = transform.Find("TRAnchor/LuckyGiftButton").gameObject;
        starButtonObj = transform.Find("TRAnchor/StarGiftButton").gameObject;
        roleShopButtonObj = transform.Find("BRAnchor/RoleShopButton").gameObject;
        buyGiftDialog = transform.Find("CenterAnchor/Shop/BuyGiftDialog").GetComponent<BuyGiftDialog>();
        //个人信息里的人头
        headSpriteObj = GameObject.Find("UIRoot/LevelChooseMap/LevelChooseController/Buttons/UI/HeadSprite/headSprite");

        // The shop button and the profile head both use btn_cannon_ plus the equipped cannon id,
        // e.g. id 4 gives btn_cannon_4; RoleObj.Select rewrites the same two sprites.
        UISprite roleShopIcon = roleShopButtonObj.GetComponentInChildren<UISprite>();
        roleShopIcon.spriteName = "btn_cannon_" + Player.Instance.CurCannonId;
        UISprite headIcon = headSpriteObj.GetComponentInChildren<UISprite>();
        headIcon.spriteName = "btn_cannon_" + Player.Instance.CurCannonId;

        #region 判断幸运礼包时间问题
        // LuckyTime stays at DateTime.MinValue until LuckyGiftDialog.Buy stores a time, so the
        // lucky button only shows before the first purchase.
        if (Player.Instance.LuckyTime.Equals(DateTime.MinValue))
        {
            luckyButtonObj.SetActive(true);
        }
        else
        {
            luckyButtonObj.SetActive(false);
        }
        #endregion

        // Only the day of year is compared, so the year is ignored; a star time from any other day
        // always shows the button.
        if (Player.Instance.StarTime.DayOfYear ==System.DateTime.Now.DayOfYear)
        {
           //显示明星礼包，现在的明星礼包是有就一直有
            if (Player.Instance.RandomStarItemList.Count>0)
            {
                starButtonObj.SetActive(true);
            }
            else
            {
                starButtonObj.SetActive(false);

            }
            
        }
        else
        {
            
            starButtonObj.SetActive(true);
        }
        // New players never get the star dialog opened automatically.
        if (starButtonObj.activeSelf && !StarGiftDialog.IsOpened && !Player.Instance.IsNewPlayer)
        {
            this.Invoke("OpenStarRewardDialog", 0.8f);
        }
        // After five or more played stages the type 3 gift opens, and the counter resets so it
        // waits for another five.
        if (Player.Instance.LastLevel>0 && Player.Instance.PlayStageCount>=5)
        {
            this.Invoke("OpenMist", 0.8f);
            Player.Instance.PlayStageCount = 0;
        }
        // With the lucky button hidden, the star button moves into its slot so no gap is left.
        if (!luckyButtonObj.activeSelf&&starButtonObj.activeSelf)
        {
            starButtonObj.transform.localPosition = luckyButtonObj.transform.localPosition;
        }
        // 每日奖励: DailyRewardId 之前的天已领取 (1), 当天可领时为 0, 其余未领取 (2)
        DailyRewardInfo[] days = transform.Find("CenterAnchor/DailyReward").GetComponentsInChildren<DailyRewardInfo>();
        for (int i = 0; i < days.Length; i++)
        {
            days[i].dailyReward = ResourcesMgr.Instance.DailyRewardList[i];
            int id = days[i].dailyReward.Id;
            days[i].status = id < Player.Instance.DailyRewardId ? 1 : id == Player.Instance.DailyRewardId && Player.Instance.canGetDailyReward ? 0 : 2;
            days[i].Refresh();
        }
    }

    void Update()
    {

    }

    public void OpenMist()
    {
        OpenGiftDilog(3);
    }
    public void OpenOverFlowGiftDialog()
    {
        OpenGiftDilog(2);
    }

    private void OpenGiftDilog(int type)
    {
        buyGiftDialog.Open(type);
    }
    public void OpenStarRewardDialog()
    {
        //明星礼包
        StarGiftDialog dialog = transform.Find("CenterAnchor/Shop/StarGiftDialog").GetComponent<StarGiftDialog>();
        dialog.Open();
    }
  


}
