/*
 * Sets up one level from inspector values, then tracks its mission progress until the level ends.
 * Awake applies debug overrides, creates the bosses and resets the static flags that other code
 * reads. Start subscribes to gameplay messages, works out how much gold can still be collected and
 * draws the mission panel. The handlers update counters and rebuild the mission text. Ball-out,
 * time-out and boss-death messages run CheckIfWin and lead either to a loss through MonsterListMgr
 * or to the win chain OnWin, WaitForShow, WinEnd, ClearAndWin and CheckFinish.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class LevelConfig : MonoBehaviour
{
    /// <summary>
    /// Holds only the loaded prefab asset; Awake instantiates it once and does not keep the
    /// instance.
    /// </summary>
    private GameObject commonObjPrefab;

    //可调整的难度要素
    public float LimitTimeConfig = 60f;
    public float TimeDeltaConfig = 1f;
    public bool NeedTiming = false;

    public bool HasBoss = false;
    public bool HideBossHealth = false;
    public int BossHeath = 3;
    public BOSSTYPE BossType = BOSSTYPE.STANDING;

    public FIRETYPE FireType = FIRETYPE.NORMAL;
    public float FireCD = 5f;
    public int FireCount = 1;

    /// <summary>
    /// Every mission query scans this array, so it must be assigned in the inspector; a null array
    /// would throw in the foreach loops.
    /// </summary>
    public MISSIONTYPE[] MIssions;

    public bool IsDoublePath = false;
    /// <summary>
    /// These statics are set again in Awake (IsGoldStage in Start as well) so that values from the
    /// previous level do not carry into this one.
    /// </summary>
    public static bool DoublePath = false;
    public static bool NeedEndless = false;
    private static bool isBossLevel = false;

    //Gold
    public static bool IsGoldStage = false;
    /// <summary>
    /// Keys are combo lengths and values are how many combos of that length happened. Every length
    /// is counted, but only the ComboDist entry is ever read.
    /// </summary>
    private Dictionary<int, int> comboDic = new Dictionary<int, int>();
    private Dictionary<BIRDKIND, int> normalDic = new Dictionary<BIRDKIND, int>();
    private Dictionary<SpecialState, int> buffDic = new Dictionary<SpecialState, int>();
    /// <summary>
    /// Counts SpecialClear messages, but only while the SPECIALCLEAR mission is active.
    /// </summary>
    private int specialCount = 0;
    /// <summary>
    /// Gold still collectable on this stage, which is the stage's gold minus what the player
    /// already has saved for it. nowGold is this run's pickups, capped at this value.
    /// </summary>
    private int leftGold = 0;
    private int nowGold = 0;
    public static int NowGold = 0;

    //Mission items
    public int ComboDist = 2;
    /// <summary>
    /// Number of combos of exactly ComboDist length needed for the COMBO mission. With ComboDist 2
    /// and ComboCountDist 3, three 2-combos are required.
    /// </summary>
    public int ComboCountDist = 3;
    public int SpecialCountDist = 20;
    public int NormalCountDist = 10;
    public int BuffCountDist = 10;
    /// <summary>
    /// Only this kind (for NORMALCLEAR) and buffClearDist (for BUFFCLEAR) count toward their
    /// missions, although the dictionaries count every kind.
    /// </summary>
    public BIRDKIND normalKindDist = BIRDKIND.ORANGE;
    public SpecialState buffClearDist = SpecialState.EAT;
    /// <summary>
    /// The SCOREGET mission passes once the score is at least this value.
    /// </summary>
    public int ScoreDist = 1;
    private int missionNum = 0;

    //check result
    public int[] StarConditionScores = new int[3] { 0, 50000, 100000};
    public static int Star = 1; // this is the star count level ended with

    /// <summary>
    /// Parallel lists: entry i of textList is the progress text for sprite name i. Both are rebuilt
    /// by RefreshMissionText.
    /// </summary>
    public List<string> sprList = new List<string>();
    public List<string> textList = new List<string>();

    /// <summary>
    /// Read only when HasBoss is set and BossType is neither BULL nor TWEEN, so it must be assigned
    /// in that case.
    /// </summary>
    public Transform bossPos;

    private void Awake()
    {
        commonObjPrefab = Resources.Load("Prefabs/LevelCommonObj") as GameObject;
        Instantiate(commonObjPrefab);

        // Debug values replace the inspector settings before anything below reads them. Boss
        // health, HideBossHealth and the missions are not overridden.
        if (LevelDebuger.UseDebuger)
        {
            NeedTiming = LevelDebuger.NeedTiming;
            HasBoss = LevelDebuger.HasBoss;
            LimitTimeConfig = LevelDebuger.LimitTimeConfig;
            TimeDeltaConfig = LevelDebuger.TimeDeltaConfig;
            FireCD = LevelDebuger.FireCD;
            FireCount = LevelDebuger.FireCount;
            BossType = LevelDebuger.BossType;
            FireType = LevelDebuger.FireType;
        }

        InGameUI.Instance.HideTimePorg(!NeedTiming);

        //set up
        GameStateController.Instance.NeedTiming = NeedTiming;


        //boss setup
        if (HasBoss)
        {
            // BULL and TWEEN bosses are placed by BossMgr itself. All other types spawn at bossPos
            // with this level's fire settings.
            if (BossType == BOSSTYPE.BULL)
            {
                BossMgr.Instance.CreateBullBoss(BossHeath);
            }
            else if (BossType == BOSSTYPE.TWEEN)
            {
                BossMgr.Instance.CreateTweenBoss();
            }
            else
            {
                BossMgr.Instance.CreateBossAt(bossPos.position, BossType, FireType, FireCD, FireCount,1f,HideBossHealth, BossHeath);
                //Double boss for special level
                if (LevelMgr.Instance.GetCurLevel() == 10001)
                {
                    // Level 10001 adds two MOVING bosses at the same spot, each with fire count 0
                    // and 3 health, on top of the main boss.
                    BossMgr.Instance.CreateBossAt(bossPos.position, BOSSTYPE.MOVING, FireType, FireCD, 0,0.6f,false, 3);
                    BossMgr.Instance.CreateBossAt(bossPos.position, BOSSTYPE.MOVING, FireType, FireCD, 0, 0.6f, false, 3);
                }
            }
        }

        //should keep endless?
        if (CheckContains(MISSIONTYPE.BOSSKILLER) || NeedTiming)
        {
            // CheckIfWin reads this flag only when it is called with its ball-clear check on. In
            // that case a false value fails every level that has at least one mission.
            NeedEndless = true;
        }
        else
        {
            NeedEndless = false;
        }

        //for check
        IsGoldStage = false;
        NowGold = 0;
        Star = 1;
        // Read through IsBossLevel by other code.
        isBossLevel = CheckContains(MISSIONTYPE.BOSSKILLER);
        DoublePath = IsDoublePath;
        // Shares this level's star thresholds with the star display.
        ProgStarShower.scores = StarConditionScores;
    }

    public static bool IsBossLevel()
    {
        return isBossLevel;
    }

    private void Start()
    {
        //listen
        Messenger.AddListener("BossDead", OnBossDead);
        Messenger<int>.AddListener("OnComboed", OnComboed);
        Messenger.AddListener("BallOver", OnBallOver);
        Messenger.AddListener("SpecialClear", OnSpecialClear);
        Messenger<SpecialState>.AddListener("buffClear", OnBuffClear);
        Messenger<BIRDKIND>.AddListener("normalClear", OnNormalClear);
        Messenger.AddListener("ConditionStar", ConditionStar);
        Messenger.AddListener("ScoreAdded", OnScoreAdded);
        Messenger.AddListener("TimeOver", OnTimeOver);
        Messenger.AddListener("CalcEnd", ClearAndWin);
        
        //gold
        Messenger.AddListener("GoldCollected", OnGoldCollected);

        //clear old stuff
        comboDic.Clear();
        // Clears the combo and special counters; the normal and buff dictionaries are not cleared
        // here.
        specialCount = 0;

        //Check if has gold mission
        GoldStage goldS = ResourcesMgr.Instance.GetGoldStage(LevelMgr.Instance.GetCurLevel());
        // The level is a gold stage only if gold data exists and some of it is still uncollected.
        // With stage gold 20 and 14 already saved, leftGold is 6. With 20 saved, leftGold is 0 and
        // the stage is not treated as gold.
        if (goldS != null)
        {
            IsGoldStage = true;
            if (Player.Instance.GetPlayerStage(LevelMgr.Instance.GetCurLevel()) != null)
            {
                leftGold = goldS.Gold - Player.Instance.GetPlayerStage(LevelMgr.Instance.GetCurLevel()).Gold;
            }
            else
            {
                leftGold = goldS.Gold;
            }
            if (leftGold <=0 )
            {
                IsGoldStage = false;
            }
        }

        //mission show up
        RefreshMissionText();
        InGameUI.Instance.SetMissionNum(0);

        //invoke timer
        if (NeedTiming)
        {
            // The time limit and its rate are pushed to GameStateController 0.2 seconds after
            // Start, through SetTimer.
            Invoke("SetTimer",0.2f);
        }

        //to make sure chapter data is right.
        if (LevelMgr.Instance.GetCurLevel() > 0)
        {
            // ShowMission runs only for levels with an index above 0.
            Invoke("ShowMission", 0.2f);
        }
    }

    /// <summary>
    /// Splits the stage description on '|' and joins the pieces in pairs with blank lines:
    /// "A|B|C|D" becomes "A\n\nB\n\nC\n\nD". With an odd count the last piece is dropped, so
    /// "A|B|C" shows only A and B. A description with no '|' is shown as it is.
    /// </summary>
    private void ShowMission()
    {
        Stage stageData = ResourcesMgr.Instance.GetStage(LevelMgr.Instance.CurChapter, LevelMgr.Instance.GetCurLevel());
        string[] stageDataStrs = stageData.Description.Split('|');
        string showText = string.Empty;
        if (stageDataStrs.Length > 1)
        {
            for (int i = 0; i < stageDataStrs.Length - 1; i = i + 2)
            {
                showText += (i > 0 ? "\n\n" : "") + stageDataStrs[i] + "\n\n" + stageDataStrs[i + 1];
            }
        }
        else
        {
            showText = stageData.Description;
        }
        Messenger<List<string>, string>.Broadcast("MissionSetUp", sprList, showText);
    }


    /// <summary>
    /// Rebuilds both lists from scratch in a fixed order: score, combo, normal, buff, special,
    /// boss, then gold. The panel order therefore does not depend on the order of MIssions.
    /// </summary>
    private void RefreshMissionText()
    {
        sprList.Clear();
        textList.Clear();

        if (CheckContains(MISSIONTYPE.SCOREGET))
        {
            try
            {
                // The score entry shows only the target, not the current score.
                sprList.Add("ScoreSpr");
                textList.Add(ScoreDist.ToString());
            }
            catch
            {
                textList.Add("0/" + ScoreDist);
            }
        }

        if (CheckContains(MISSIONTYPE.COMBO))
        {
            if (comboDic.ContainsKey(ComboDist))
            {
                textList.Add(comboDic[ComboDist] + "/" + ComboCountDist);
            }
            else
            {
                textList.Add("0/" + ComboCountDist);
            }
            // The sprite suffix is one less than the combo length, so ComboDist 2 uses "BaoShi1".
            sprList.Add("BaoShi" + (ComboDist - 1).ToString());

        }

        if (CheckContains(MISSIONTYPE.NORMALCLEAR))
        {
            if (normalDic.ContainsKey(normalKindDist))
            {
                textList.Add(normalDic[normalKindDist] + "/" + NormalCountDist);
            }
            else
            {
                textList.Add("0/" + NormalCountDist);
            }
            // The enum value's name is used directly as the sprite name, for this entry and the
            // buff entry.
            sprList.Add(normalKindDist.ToString());
        }

        if (CheckContains(MISSIONTYPE.BUFFCLEAR))
        {
            if (buffDic.ContainsKey(buffClearDist))
            {
                textList.Add(buffDic[buffClearDist] + "/" + BuffCountDist);
            }
            else
            {
                textList.Add("0/" + BuffCountDist);
            }
            sprList.Add(buffClearDist.ToString());
        }

        if (CheckContains(MISSIONTYPE.SPECIALCLEAR))
        {
            sprList.Add("FeiDie");
            textList.Add(specialCount + "/" + SpecialCountDist);

        }

        if (CheckContains(MISSIONTYPE.BOSSKILLER))
        {
            sprList.Add("Boss");
            textList.Add("击杀");
        }

        if (IsGoldStage)
        {
            sprList.Add("gold");
            textList.Add(nowGold + "/" + leftGold);
        }
        // The panel's mission count equals the number of entries just added, including the gold
        // entry.
        missionNum = sprList.Count;
        if (missionNum > 0)
        {
            InGameUI.Instance.SetMissionNum(missionNum);
            InGameUI.Instance.ShowMissions(sprList, textList);
        }
        else
        {
            InGameUI.Instance.SetMissionNum(0);
        }
    }

    private void SetTimer()
    {
        GameStateController.Instance.SetMaxTime(LimitTimeConfig);
        GameStateController.Instance.SetTimeDeltaBase(TimeDeltaConfig);
    }

    /// <summary>
    /// Each GoldCollected message adds 2, capped at leftGold. With leftGold 5 and nowGold 4, the
    /// next pickup gives 6, which is clamped to 5. The result is copied to the static NowGold for
    /// other readers.
    /// </summary>
    private void OnGoldCollected()
    {
        //every gold collected add 2.
        nowGold += 2;
        if (nowGold >= leftGold)
        {
            nowGold = leftGold;
        }
        NowGold = nowGold;
        RefreshMissionText();
    }

    private void OnDestroy()
    {
        Messenger.RemoveListener("BossDead", OnBossDead);
        Messenger<int>.RemoveListener("OnComboed", OnComboed);
        Messenger.RemoveListener("BallOver", OnBallOver);
        Messenger.RemoveListener("SpecialClear", OnSpecialClear);
        Messenger.RemoveListener("ConditionStar", ConditionStar);
        Messenger.RemoveListener("ScoreAdded", OnScoreAdded);
        Messenger.RemoveListener("TimeOver", OnTimeOver);
        Messenger.RemoveListener("CalcEnd", ClearAndWin);
        Messenger<SpecialState>.RemoveListener("buffClear", OnBuffClear);
        Messenger<BIRDKIND>.RemoveListener("normalClear", OnNormalClear);
        Messenger.RemoveListener("GoldCollected", OnGoldCollected);
    }

    private void OnScoreAdded()
    {
        if (CheckContains(MISSIONTYPE.SCOREGET) && ScoreMgr.Instance.GetScore() > ScoreDist && NeedTiming)
        {
        }
    }

    /// <summary>
    /// Counts every combo length, but redraws the panel only when the combo matches the mission's
    /// length.
    /// </summary>
    private void OnComboed(int comboTimes)
    {
        if (comboDic.ContainsKey(comboTimes))
        {
            comboDic[comboTimes]++;
        }
        else
        {
            comboDic.Add(comboTimes, 1);
        }

        if (CheckContains(MISSIONTYPE.COMBO) && comboTimes == ComboDist )
        {
            RefreshMissionText();
        }
    }

    /// <summary>
    /// The win fires only on the death that leaves BossMgr with no bosses, so on level 10001 all
    /// three bosses must die.
    /// </summary>
    private void OnBossDead()
    {
        if (CheckContains(MISSIONTYPE.BOSSKILLER) && ! BossMgr.HasBoss )
        {
            //win
            OnWin();
        }
    }

    /// <summary>
    /// Checks the missions without the ball-clear rule. On failure it shows time bonus "4", freezes
    /// the monster list and reports the loss 1.8 seconds later.
    /// </summary>
    private void OnTimeOver()
    {
        if (CheckIfWin(false))
        {
            OnWin();
        }
        else
        {
            Messenger<string>.Broadcast("ShowTimeBonus", "4");
            MonsterListMgr.Instance.OnFrozenByTutorial();
            Invoke("MonsterListGameLost", 1.8f);
        }
    }

    void MonsterListGameLost()
    {
        MonsterListMgr.Instance.OnGameLost(true);
    }

    /// <summary>
    /// Each BallOver cancels any pending check and schedules a new one, so bursts of messages lead
    /// to a single check. COMBO levels wait 2.5 seconds instead of 0.5, which gives late OnComboed
    /// counts time to arrive first.
    /// </summary>
    private void OnBallOver()
    {
        if (CheckContains(MISSIONTYPE.COMBO))
        {
            CancelInvoke("BallOverCheck");
            Invoke("BallOverCheck", 2.5f);
        }
        else
        {
            CancelInvoke("BallOverCheck");
            Invoke("BallOverCheck", 0.5f);
        }
    }

    void BallOverCheck()
    {
        //balls are over.
        if (CheckIfWin(false))
        {
            OnWin();
        }
        else
        {
            MonsterListMgr.Instance.OnGameLost();
        }
    }


    /// <summary>
    /// The END-state guard makes repeated win triggers (boss death, time over, ball over) run the
    /// sequence only once.
    /// </summary>
    private void OnWin()
    {
        if (GameStateController.Instance.GetGameState() == GameState.END)
        {
            return;
        }
        GameStateController.Instance.ChangeToState(GameState.END);

        MonsterListMgr.Instance.OnFrozenByTutorial();
        //time show
        if (GameStateController.Instance.GetLeftTime() < 1f )
        {
            Messenger<string>.Broadcast("ShowTimeBonus", "4");
        }
        else
        {
            Messenger<string>.Broadcast("ShowTimeBonus", "2");
        }
        Invoke("WaitForShow", 2f);
    }

    void WaitForShow()
    {
        // Timed levels hand off to GameStateController.CalcTime. The CalcEnd message, subscribed
        // in Start, later leads to ClearAndWin.
        if (NeedTiming)
        {

            GameStateController.Instance.CalcTime();

        }
        else
        {
            WinEnd();
        }
    }

    void WinEnd()
    {
        // With more than two monsters left, they are cleared before the score is shown; otherwise
        // the score is shown at once.
        if (MonsterListMgr.Instance.GetMyList().Count > 2)
        {
            ClearAndWin();
        }
        else
        {
            MonsterListMgr.Instance.ShowEndScore();
        }
    }

    private void ClearAndWin()
    {
        // Also reached through CalcEnd, so the state is set to END here as well.
        GameStateController.Instance.ChangeToState(GameState.END);
        MonsterListMgr.Instance.ClearBack(100);
        // Polls every 0.1 seconds until CheckFinish finds the monster list empty.
        InvokeRepeating("CheckFinish", 0.1f,0.1f);
    }

    void CheckFinish()
    {
        // Stops polling before showing the score, so ShowEndScore runs once.
        if (MonsterListMgr.Instance.GetMyList().Count < 1f)
        {
            CancelInvoke("CheckFinish");
            MonsterListMgr.Instance.ShowEndScore();
        }
    }

    /// <summary>
    /// Takes the highest threshold reached, provided the thresholds rise. With {0, 50000, 100000}
    /// and a score of 60000, i = 0 and i = 1 pass, so Star is 2. The array needs at least three
    /// entries.
    /// </summary>
    private void ConditionStar()
    {
        for (int i = 0; i < 3; i++)
        {
            if (ScoreMgr.Instance.GetScore() >= StarConditionScores[i])
            {
                Star = i + 1;
            }
        }
    }

    #region Missions
    void OnSpecialClear()
    {
        if (CheckContains(MISSIONTYPE.SPECIALCLEAR))
        {
            specialCount++;
            RefreshMissionText();
        }
    }

    /// <summary>
    /// Counts every buff kind once the mission is active, but only buffClearDist is compared in
    /// CheckIfWin.
    /// </summary>
    void OnBuffClear(SpecialState _buff)
    {
        if (!CheckContains(MISSIONTYPE.BUFFCLEAR))
        {
            return;
        }
        if (buffDic.ContainsKey(_buff))
        {
            buffDic[_buff]++;
        }
        else
        {
            buffDic.Add(_buff, 1);
        }
        RefreshMissionText();
    }

    void OnNormalClear(BIRDKIND _kind)
    {
        if (!CheckContains(MISSIONTYPE.NORMALCLEAR))
        {
            return;
        }

        if (normalDic.ContainsKey(_kind))
        {
            normalDic[_kind]++;
        }
        else
        {
            normalDic.Add(_kind, 1);
        }
        RefreshMissionText();
    }
    #endregion

    /// <summary>
    /// Starts from true and lets any unmet mission set it false; every mission in the list must
    /// pass. The ball-clear rule sits inside the loop, so with an empty MIssions array the result
    /// is always true. Example: COMBO with ComboDist 2, ComboCountDist 3 and comboDic[2] = 2 fails.
    /// </summary>
    private bool CheckIfWin(bool _checkBallClear = true)
    {
        bool isWin = true;

        foreach (MISSIONTYPE mission in MIssions)
        {
            if (mission == MISSIONTYPE.COMBO)
            {
                if (!comboDic.ContainsKey(ComboDist) || comboDic[ComboDist] < ComboCountDist)
                {
                    isWin = false;
                }
            }
            if (mission == MISSIONTYPE.SPECIALCLEAR && specialCount < SpecialCountDist)
            {
                isWin = false;
            }
            if (!NeedEndless && _checkBallClear)
            {
                isWin = false;
            }
            if (mission == MISSIONTYPE.SCOREGET && ScoreMgr.Instance.GetScore() < ScoreDist)
            {
                isWin = false;
            }
            if (mission == MISSIONTYPE.BUFFCLEAR)
            {
                if (!buffDic.ContainsKey(buffClearDist) || buffDic[buffClearDist] < BuffCountDist)
                {
                    isWin = false;
                }
            }
            if (mission == MISSIONTYPE.NORMALCLEAR)
            {
                if (!normalDic.ContainsKey(normalKindDist) || normalDic[normalKindDist] < NormalCountDist)
                {
                    isWin = false;
                }
            }
            if (mission == MISSIONTYPE.BOSSKILLER && BossMgr.HasBoss)
            {
                isWin = false;
            }
        }

        return isWin;
    }


    /// <summary>
    /// Linear scan that stops at the first match; MIssions is small.
    /// </summary>
    private bool CheckContains(MISSIONTYPE mtype)
    {
        bool isContains = false;
        foreach (MISSIONTYPE MType in MIssions)
        {
            if (MType == mtype)
            {
                isContains = true;
                break;
            }
        }
        return isContains;
    }

    /// <summary>
    /// Runs the check with the ball-clear rule on and starts the win sequence if it passes.
    /// </summary>
    private void CheckMissions()
    {

        if (CheckIfWin())
        {
            OnWin();
        }
    }
}
