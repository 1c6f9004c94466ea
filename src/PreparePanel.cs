/*
 * Shows the pre-level dialog and starts the chosen stage. SetUp(stageId) finds the stars already
 * earned and passes them to SetUp(level, stars), which initializes on first use, opens the dialog,
 * and fills in the stars, title, best score, task text or gold goal, and skill buttons. The level
 * and chapter fields carry this choice into OnStart, Play and OpenSkillInfo. OnStart asks the
 * player DAO to start the game and, on success, flies a life icon to the play button. The tween's
 * completion then triggers a particle effect, a sound and a delayed Play, which loads the level
 * and records the last-level state on Player. Ids above 10000 are boss stages.
 */
using UnityEngine;
using System.Collections.Generic;

public class PreparePanel : BaseDialog
{
    //星星
    public UISprite[] stars;
    public UILabel LevelText;
    public UILabel descriptionText1;
    public UILabel descriptionText2;
    public SkillButton[] skillButton;
    //选关
    public LevelChooseModule myLevelChooseModule;
    public Dialog dialog;
    public Load load;
    //生命
    public GameObject live;
    public Transform playButtonTransform;
    public ParticleSystem playParticle;
    //开始挑战按钮关闭
    public ShieldPlayButton shieldPlayButton;
    //体力信息
    public LiveInfosScript liveInfos;
    //生命特效的位置
    public GameObject LBAnchor;
    public GameObject RDAnchor;
    //购买生命界面
    public BuyLiveDialog buyLiveDialog;
    //游戏说明精灵
    public UISprite taskSprite1;
    public UISprite taskSprite2;
    //帮助界面
    public GameObject helpObj;
    public UILabel bestScoreLabel;

    private GameObject bottomLineObj;

    #region 
    /// <summary>
    /// OnStart hands this processor the dialog and load references.
    /// </summary>
    private NetThreadProcessor processor = new NetThreadProcessor();

    #endregion
    
    //当前选择的关卡
    private int level = 1;
    /// <summary>
    /// Set to 10000 for boss stages; otherwise SetUp computes it from the level in groups of eight.
    /// </summary>
    private int chapter = 1;
    /// <summary>
    /// Set by Start. SetUp calls Start itself when the panel is opened before Unity's Start has
    /// run, so the child lookups exist before use.
    /// </summary>
    private bool isInit = false;
    private GameObject goldTaskObj;//金币任务
    private UILabel goldLabel;//金币数量

    public void SetUp(int stageId)
    {
        Player player = Player.Instance;
        // A stageId of 0 does nothing, and the panel stays closed.
        if (stageId != 0)
        {
            int star = 0;

            // Boss stage ids are above 10000; their star count comes from the boss record and is 0
            // when there is no record.
            if (stageId > 10000)
            {
                PlayerBossStage bossStage = player.GetPlayerBossStage(stageId);
                if (bossStage != null)
                {
                    star = bossStage.Star;
                }
            }
            else
            {
				int chapter = 0;
				// This local chapter shadows the field and equals stageId / 8 rounded up: stage 8
				// is chapter 1, stages 9 and 16 are chapter 2.
				if ((stageId % 8) == 0)
				{
					chapter = stageId / 8;
				}
				else
				{
					chapter = stageId / 8 + 1;
				}
				PlayerStage playerStage = player.GetPlayerStage(chapter, stageId);
				if (playerStage != null)
				{
					star = playerStage.Star;
				}
            }

            SetUp(stageId, star);
        }
    }

    public void SetUp(int numLevel, int numStars)
    {
        // Runs the one-time lookups before Open, in case Unity has not called Start yet.
        if (!isInit)
        {
            Start();
        }
        Open();
        PutToBaseDialogMgr();

        //小星星的数目
        for (int i = 0; i < 3; i++)
        {
            // Shows the first numStars of the three star sprites; stars must hold at least three
            // entries.
            if (i < numStars)
            {
                stars[i].gameObject.SetActive(true);
            }
            else
            {
                stars[i].gameObject.SetActive(false);
            }
        }

        //当前关
        level = numLevel;
        
        // Boss stages use chapter 10000 for the stage lookup and in LevelMgr.
        if (numLevel > 10000)
        {
            LevelText.text = "BOSS 关";
            chapter = 10000;
        }
        else
        {
            LevelText.text = "第 " + level + " 关";
            // Same grouping as the other overload: level 8 gives (7/8)+1 = 1, and level 9 gives 2.
            chapter = (level - 1) / 8 + 1;
        }
        LevelMgr.Instance.CurChapter = chapter;

        Stage stage = ResourcesMgr.Instance.GetStage(chapter, level);

        //显示最高分
        if (numStars > 0)
        {
            // A best score is shown only once the stage has at least one star, because an earned
            // star implies a saved record.
            bestScoreLabel.gameObject.SetActive(true);
            int score = 0;
            if (numLevel > 10000)
            {
                score = Player.Instance.GetPlayerBossStage(numLevel).Score;
            }
            else
            {
                score = Player.Instance.GetPlayerStage(numLevel).Score;
            }
            bestScoreLabel.text = "Best: " + score;
        }
        else
        {
            bestScoreLabel.gameObject.SetActive(false);
        }

        //描述
        GoldStage goldStage = ResourcesMgr.Instance.GetGoldStage(numLevel);
        // A gold stage replaces the text tasks with the gold still to collect: the total minus
        // what the player already collected, floored at 0. Example: with a total of 50, 30
        // collected shows 20, and 60 collected shows 0.
        if (goldStage != null)
        {
            descriptionText1.gameObject.SetActive(false);
            descriptionText2.gameObject.SetActive(false);

            taskSprite1.gameObject.SetActive(false);
            taskSprite2.gameObject.SetActive(false);

            bottomLineObj.gameObject.SetActive(false);

            goldTaskObj.SetActive(true);

            PlayerStage playerStage = Player.Instance.GetPlayerStage(numLevel);
            int gold = goldStage.Gold;
            //已经玩过
            if (playerStage != null)
            {
                gold = Mathf.Max(0, goldStage.Gold - playerStage.Gold);
            }
            goldLabel.text = gold.ToString();
        }
        else
        {
            // Descriptions are split on '|'. The loop fills both lines pairwise, so the last full
            // pair wins and an odd trailing part is dropped. Example: "A|B|C|D" shows C and D,
            // while "A|B|C" shows A and B.
            string[] descriptionStrList = stage.Description.Split('|');
            bottomLineObj.gameObject.SetActive(true);
            goldTaskObj.SetActive(false);
            if (descriptionStrList.Length > 1)
            {
                for (int i = 0; i < descriptionStrList.Length - 1; i = i + 2)
                {
                    descriptionText1.gameObject.SetActive(true);
                    descriptionText2.gameObject.SetActive(true);
                    descriptionText1.text = descriptionStrList[i];
                    descriptionText2.text = descriptionStrList[i + 1];

                    taskSprite1.gameObject.SetActive(true);
                    taskSprite2.gameObject.SetActive(true);

                    ChooseSprite(taskSprite1, descriptionStrList[i]);
                    ChooseSprite(taskSprite2, descriptionStrList[i + 1]);
                }
            }
            else
            {
                // A description without '|' uses only the first line and icon.
                descriptionText1.gameObject.SetActive(true);
                descriptionText2.gameObject.SetActive(false);
                descriptionText1.text = stage.Description;

                taskSprite1.gameObject.SetActive(true);
                taskSprite2.gameObject.SetActive(false);
                ChooseSprite(taskSprite1, stage.Description);
            }
        }


        //显示技能图标
            List<StageGoods> goodsList = stage.GetGoodsList();
            // Slots are filled in order with the stage's goods. Any slot beyond the goods count
            // gets the "UnLock" sprite and the locked state.
            for (int i = 0; i < skillButton.GetLength(0); i++)
            {
                if (i < goodsList.Count)
                {
                    Goods g = ResourcesMgr.Instance.GetGoods(goodsList[i].Id);
                    PlayerItem playerItem = Player.Instance.GetPlayerItem(g.ItemId);
                    skillButton[i].SetUp(g, playerItem, g.Img, true);
                }
                else
                {
                    skillButton[i].SetUp(null, null, "UnLock", false);
                }
            }
    }

    /// <summary>
    /// Keywords are checked in a fixed order, so text with several keywords gets the first match's
    /// icon. Text that matches nothing hides the sprite, as does combo text without a listed count
    /// of 2 to 5.
    /// </summary>
    void ChooseSprite(UISprite sprite, string str)
    {
        if (str.Contains("击败"))
        {
            sprite.spriteName = "Boss";
        }
        else if (str.Contains("飞碟"))
        {
            sprite.spriteName = "FeiDie";
        }
        else if (str.Contains("积分"))
        {
            sprite.spriteName = "战斗界面UI_技能条滑块";
        }
        else if (str.Contains("连消"))
        {
            if (str.Contains("2连消"))
            {
                sprite.spriteName = "1";
            }
            else if (str.Contains("3连消"))
            {
                sprite.spriteName = "2";
          }
            else if (str.Contains("4连消"))
            {
                sprite.spriteName = "3";
            }
            else if (str.Contains("5连消"))
            {
                sprite.spriteName = "4";
            }
            else
            {
                sprite.gameObject.SetActive(false);
            }
        }
        else if (str.Contains("绿色"))
        {
            sprite.spriteName = "GREEN";
        }
        else if (str.Contains("红色"))
        {
            sprite.spriteName = "RED";
        }
        else if (str.Contains("黄色"))
        {
            sprite.spriteName = "YELLOW";
        }
        else if (str.Contains("蓝色"))
        {
            sprite.spriteName = "BLUE";
        }
        else if (str.Contains("紫色"))
        {
            sprite.spriteName = "PURPLE";
        }
        else if (str.Contains("橙色"))
        {
            sprite.spriteName = "ORANGE";
        }
        else if (str.Contains("冰块"))
        {
            sprite.spriteName = "SHEILD";
        }
        else if (str.Contains("泡泡"))
        {
            sprite.spriteName = "EAT";
        }
        else
        {
            sprite.gameObject.SetActive(false);
        }
    }

    public void OnStart()
    {
        Player player = Player.Instance;
        processor.dialog = dialog;
        processor.load = load;       
        LevelMgr.Instance.CurChapter = chapter;


        // A ResponseException from StartGame stops the start: the buy-life dialog opens and no
        // life animation or level load follows.
        try
        {
			player.GetPlayerDao().StartGame(player, chapter, level);
        }
        catch (ResponseException exception)
        {
            
            buyLiveDialog.Open();
            return;
        }

        liveInfos.Refresh();
        //开始游戏
        live.SetActive(true);
        shieldPlayButton.OpenButton();
        UISprite lastRedLive = liveInfos.GetLastRedLive();
        // Without a red life sprite no move tween runs, so LiveMoveOnComplete and Play are not
        // reached from here.
        if (lastRedLive != null)
        {
            live.SetActive(true);
            live.transform.position = lastRedLive.transform.position;

            // After a one-second linear move, iTween calls LiveMoveOnComplete on this panel's
            // gameObject.
            iTween.MoveTo(live, iTween.Hash("position", playButtonTransform.position, "time", 1f, "easetype", iTween.EaseType.linear, "oncomplete", "LiveMoveOnComplete", "oncompletetarget", gameObject));
        }
    }

    void LiveMoveOnComplete()
    {
        live.SetActive(false);
        playParticle.Play();
        SoundMgr.Instance.PlaySound("useLive", false);
        // The level load waits 0.5 s so the particle and sound can show first.
        Invoke("Play", 0.5f);
    }

    void Play()
    {
        // Loads the level, then records the last-level state. The next unplayed stage (MaxStageId
        // + 1) gets 0 stars and isMaxStage true, and other normal stages copy their saved stars. A
        // boss stage is marked as max when no boss record exists. A level of exactly 10000 matches
        // neither branch.
        LevelMgr.Instance.LoadLevelByLoading(level.ToString());
        Player.Instance.LastLevel = level;
        if (level == Player.Instance.MaxStageId + 1)
        {
            Player.Instance.LastLevelStar = 0;
            Player.Instance.isMaxStage = true;
        }
        else if (level < 10000)
        {
            Player.Instance.LastLevelStar = Player.Instance.GetPlayerStage(chapter, level).Star;
            Player.Instance.isMaxStage = false;
        }
        else if (level > 10000)
        {
            if (Player.Instance.GetPlayerBossStage(level) == null)
            {
                Debug.Log("GetPlayerBossStagenull");
                Player.Instance.isMaxStage = true;
            }
            else
            {
                Player.Instance.isMaxStage = false;
            }
        }
    }

    public void OpenSkillInfo()
    {
        helpObj.SetActive(true);
        // Uses the chapter and level chosen by the last SetUp.
        SkillInfoMgr.Instance.SetUp(chapter, level);
    }

    public void CloseSkillInfo()
    {
        helpObj.SetActive(false);
    }

    public void OnBack()
    {
        Close();
        RemoveFromBaseDialogMgr();
    }

    private void Start()
    {
        if (!isInit)
        {
            SoundMgr.Instance.LoadSound("useLive");

            shieldPlayButton.CloseButton();
            // Body is assigned here, and isInit makes later calls skip the Find lookups.
            Body = transform.Find("Body").gameObject;
            isInit = true;
            bottomLineObj = transform.Find("Body/Task/BG/Line").gameObject;
            goldTaskObj = transform.Find("Body/Task/GoldTask").gameObject;
            goldLabel = goldTaskObj.transform.Find("GoldLabel").GetComponent<UILabel>();
        }
    }

    private void Update()
    {
    }

    
    void OnEnable() {
        // While the panel is enabled, its ToString key is registered with LevelChooseController;
        // OnDisable removes it.
        LevelChooseController.PutForbitDic(ToString(), 1);
    }
    
    void OnDisable() {
        LevelChooseController.RemoveForbitDic(ToString());
    }
}
