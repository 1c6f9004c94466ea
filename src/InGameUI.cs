/*
 * Runs the in-game HUD for one play session. Start sets up labels, panels and skill buttons, and
 * button handlers route presses to the shooting, monster and score singletons. End-of-game results
 * and item use are sent to the server through two NetThreadProcessor instances. The masked flag,
 * raised by OpenMask and cleared by DisMask, is the shared gate that stops skills, pausing and
 * cannon casts while a pause or result panel is up. The end-of-game reply kept in regc later feeds
 * the result panel, the friend-overtake panel and the experience and record queries.
 */
using UnityEngine;
using System.Collections.Generic;

public class InGameUI : Singleton<InGameUI>
{

    public TweenPosition pauseTween;
    public UILabel myWaveText;
    public UILabel myScoreText;
    public UILabel friendText;
    public UILabel friendNameText;
    public UILabel missionText;
    public MissionShower[] missionShowers;
    public UILabel timeText;
    public GameObject overFriendObj;
    public GameObject pauseBtnObj;
    public ShieldButton sb;
    public SkillShower skillShower;
    public UISlider timeProgressBar;
    public UISlider scoreProgressBar;
    public TweenPosition niceTween;
    public LostPanel lostPanel;
    public TutorialPanel tutorialPanel;
    public ReLifePanel reLifePanel;
    public OverFriendPanel overFriendPanel;
    public BallShower ballShower;
    public TalkingPanel talkingPanel;
    public HandMover inGameHand;
    public GameObject paySkillHand;
    public LevelUpPanel levelUpPanel;
    public Dialog dialog;
    public Load load;
    public UITexture headImgTexture;
    public InGameSkill[] skillButton;



    bool isFriendShow = true;
    bool isBest = false;
    /// <summary>
    /// True while an overlay is open; UseSkill, OnPauseButton and OnSkillButton return early while
    /// it is set.
    /// </summary>
    bool masked = false;
    GoldShop goldShop;
    bool isWin = false;

    /// <summary>
    /// Bomb count used only in tutorial levels, in place of the player's stored skill count; Start
    /// resets it to 2 and UseSkill decrements it.
    /// </summary>
    int numBomb = 2;

    /// <summary>
    /// Off-screen local position used to hide panels by moving them, alone or together with
    /// deactivating them.
    /// </summary>
    Vector3 disapearPos = new Vector3(1000, 1000, 0);
    /// <summary>
    /// Resting position of the friend score widget; its hidden position is this plus 300 units to
    /// the right.
    /// </summary>
    Vector3 oriFriendPos;
    int friendScore;
    string friendName;
    bool isFriendPlaying;
    /// <summary>
    /// Set true by OnRestartButton and false by OnOverButton; OnMenuButton reads it to pick which
    /// menu module to open.
    /// </summary>
    bool isRestart;
    /// <summary>
    /// Server reply to the end-of-game request. It is null until EndGameSync's background work has
    /// stored it, and each getter below returns a default while it is null.
    /// </summary>
    ResponseMsgProto.ResponseEndGameCmd regc;
    public GameObject cannonSkillSprite;

    public static InGameUI Instance
    {
        get { return InGameUI.mInstance; }
        set { InGameUI.mInstance = value; }
    }

    public Dictionary<int, int> itemDict = new Dictionary<int, int>();

    void Start()
    {
        // Resets the time scale in case the game was left paused at 0.
        Time.timeScale = 1;
        myScoreText.text = "0";
        myWaveText.text = "波次:0";
        // Normal levels show the mission trackers and hide the wave counter; other levels show the
        // wave counter and hide the trackers.
        if (LevelMgr.Instance.IsNormalLevel())
        {
            myWaveText.gameObject.SetActive(false);
        }
        else
        {
            for (int i = 0; i < missionShowers.Length;i++)
            {
                missionShowers[i].gameObject.SetActive(false);
            }
        }

        goldText.text = Player.Instance.GetGold().ToString();
        timeProgressBar.value = 1;



        numBomb = 2;
        masked = false;
        isBest = false;
        RefreshText();
        itemDict.Clear();
        
        lostPanel.gameObject.SetActive(false);
        tutorialPanel.gameObject.SetActive(false);
        reLifePanel.gameObject.SetActive(false);
        overFriendPanel.gameObject.SetActive(false);
        ballShower.gameObject.SetActive(false);
        levelUpPanel.gameObject.SetActive(false);
        // Endless levels park the friend widget 300 units right of its resting spot so ShowFriend
        // can slide it in.
        if (LevelMgr.Instance.IsEndlessLevel())
        {
            overFriendObj.SetActive(true);
            oriFriendPos = overFriendObj.transform.localPosition;
            overFriendObj.transform.localPosition = oriFriendPos+Vector3.right*300;
        }
        else
        {
            overFriendObj.SetActive(false);
        }

        if(LevelMgr.Instance.IsTutorialLevel())
        {
            pauseBtnObj.SetActive(false);
        }
        else
        {
            pauseBtnObj.SetActive(true);
        }

        // These three listeners are removed in OnDestroy, so adding or renaming one here needs the
        // matching removal there.
        Messenger.AddListener("PurchaseSuccess", OnPurchaseSuccess);
        Messenger.AddListener("PurchaseFailed", OnPurchaseFailed);
        Messenger.AddListener("RefreshText", RefreshText);

        // The gold shop is created at runtime and parented under the in-game panel, so this relies
        // on that exact hierarchy path existing in the scene.
        goldShop = (Instantiate(Resources.Load("Prefabs/GoldShop")) as GameObject).GetComponent<GoldShop>();
        goldShop.transform.parent = GameObject.Find("UI Root (2D)").transform.Find("InGameUI/Panel").gameObject.transform;
        goldShop.transform.localPosition = Vector3.zero;
        goldShop.transform.localScale = Vector3.one;



        int levelId = LevelMgr.Instance.GetCurLevel();
        // Eight levels per chapter: level 17 gives 16/8+1 = 3, and level 8 gives 1. Ids above
        // 10000 and negative ids skip this formula and use fixed chapter values.
        int ch = (levelId - 1) / 8 + 1;

        if (levelId > 10000)
            ch = 10000;

        if (levelId < 0)
            ch = -1;

        Debug.Log(ch + "<<chapter>>level>>" + levelId);
        Stage stage = ResourcesMgr.Instance.GetStage( ch , levelId );
        
        List<StageGoods> slist = stage.GetGoodsList();
        Debug.Log(slist.Count);
        // Buttons are filled in order from the stage's goods list. With three buttons and two
        // goods, the third is set up with no goods and the false flag.
        for (int i = 0; i < skillButton.GetLength(0); i++)
        {
            if (i < slist.Count)
            {
                Goods goods = ResourcesMgr.Instance.GetGoods(slist[i].Id);
                skillButton[i].SetUp(goods, goods.Img, true);
            }
            else
            {
                skillButton[i].SetUp(null, null, false);

            }
        }
    }

    public void ShowPaySkillHand(bool show)
    {
        paySkillHand.SetActive(show);
    }

    public void HideSkillButton(bool hide)
    {
        for(int i = 0; i < skillButton.GetLength(0); i++)
        {
            skillButton[i].gameObject.SetActive(!hide);
        }
    }

    public void HideCannonSkill(bool hide)
    {
        skillShower.gameObject.SetActive(!hide);
    }

    /// <summary>
    /// num must not exceed missionShowers.Length; the first num trackers are shown and the rest
    /// hidden.
    /// </summary>
    public void SetMissionNum(int num)
    {
        for (int i = 0; i < num; i++)
        {
            missionShowers[i].gameObject.SetActive(true);
        }
        for (int i = num; i < missionShowers.Length; i++)
        {
            missionShowers[i].gameObject.SetActive(false);
        }
    }

    void OnDestroy()
    {
        Messenger.RemoveListener("PurchaseSuccess", OnPurchaseSuccess);
        Messenger.RemoveListener("PurchaseFailed", OnPurchaseFailed);
        Messenger.RemoveListener("RefreshText", RefreshText);
    }

    /// <summary>
    /// Both purchase callbacks close the loading overlay. Success sets the revive panel up in its
    /// purchased state, and failure backs out of it.
    /// </summary>
    void OnPurchaseSuccess()
    {
        reLifePanel.SetUp(true);
        load.Close();
        Debug.Log("OnPurchaseSuccess<<Close");
    }

    void OnPurchaseFailed()
    {
        load.Close();
        reLifePanel.OnBack();
        Debug.Log("OnPurchaseFailed<<Close");
    }

    public void ShowMissionText(string _text)
    {
        missionText.gameObject.SetActive(true);
        missionText.text = _text;
    }

    public void ShowMissions(List<string> sprs,List<string> texts)
    {
        // Both lists must be non-empty and the same length; entries beyond the available trackers
        // are ignored.
        if (sprs.Count < 1 || sprs.Count != texts.Count)
            return;

        for(int i = 0; i < sprs.Count && i < missionShowers.Length; i++)
        {
            missionShowers[i].SetUp(sprs[i],texts[i]);
        }
    }

    public void ShowHandAt(Vector3 _pos)
    {
        inGameHand.gameObject.SetActive(true);
        inGameHand.SetPos( _pos);
    }

    public void DisHand()
    {
        inGameHand.gameObject.SetActive(false);
    }

    public void ShowTalkAt( Vector3 _pos , string _text , bool isLocal = true)
    {
        talkingPanel.ShowTalkAt(_pos, _text,isLocal);
    }

    public void ShowPicWithText(int _picIndex,string _text)
    {
        talkingPanel.ShowPicWithText(_picIndex, _text);
    }

    public void OpenMask()
    {
        masked = true;
        sb.OpenShieldButton();
    }

    void OnClick()
    {

    }

    // Update is called once per frame
    void Update()
    {

        // Debug keys, active only in test mode: w forces a loss, v shows the end score, s adds
        // 10000 score, and t below takes 10 seconds off the clock.
        if (Player.Instance.testMode)
        {
            if (Input.GetKeyDown("w")) {
                MonsterListMgr.Instance.OnGameLost(true);
            }

            if (Input.GetKeyDown("v")) {
                MonsterListMgr.Instance.ShowEndScore();
            }

            if (Input.GetKeyDown("s")) {
                ScoreMgr.Instance.AddScore(10000);
            }
        }

        if (Input.GetKeyDown("c"))
        {
            
        }

        if (Player.Instance.testMode && Input.GetKeyDown("t")) {
            GameStateController.Instance.AddTime(-10f);
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnPauseButton();
        }

        // The gold label follows the player's refresh flag; this method does not clear that flag.
        if (Player.Instance.needRefreshGold)
        {
            goldText.text = Player.Instance.GetGold().ToString();
        }

        // Gives the shared end-game and tutorial processor its per-frame Process call.
        processor.Process();
    }

    /// <summary>
    /// While set, ShowFriend(true) will not slide the friend widget back in.
    /// </summary>
    public void SetBest(bool _best)
    {
        isBest = _best;
    }

    /// <summary>
    /// isFriendShow stops a slide from replaying when the widget is already headed the requested
    /// way. Each slide is a 0.3 s linear local move between oriFriendPos and 300 units to its
    /// right.
    /// </summary>
    public void ShowFriend(bool _isShow)
    {
        if (_isShow && !isFriendShow && !isBest)
        {
            isFriendShow = true;
            iTween.MoveTo(overFriendObj, iTween.Hash("position", oriFriendPos, "islocal", true, "easetype", iTween.EaseType.linear, "time", 0.3f));
        }
        else if(!_isShow && isFriendShow)
        {
            isFriendShow = false;
            iTween.MoveTo(overFriendObj, iTween.Hash("position", oriFriendPos + Vector3.right * 300, "islocal", true, "easetype", iTween.EaseType.linear, "time", 0.3f));
        }
    }

    /// <summary>
    /// Slides the widget out; when the tween completes, OnPlayFriendComplete swaps in the new
    /// friend and slides it back.
    /// </summary>
    void PlayFriend()
    {
        iTween.MoveTo(overFriendObj, iTween.Hash("position", oriFriendPos + Vector3.right * 300, "islocal", true, 
                                                    "easetype", iTween.EaseType.linear, "time", 0.3f,
                                                    "oncomplete", "OnPlayFriendComplete", "oncompletetarget", gameObject));
    }

    void OnPlayFriendComplete()
    {
        if (ScoreMgr.Instance.GetScore() >= friendScore)
        {
            friendText.text = friendScore.ToString();
        }
        else
        {
            friendText.text = friendScore.ToString();
        }
        friendNameText.text = friendName;
        iTween.MoveTo(overFriendObj, iTween.Hash("position", oriFriendPos, "islocal", true, "easetype", iTween.EaseType.linear, "time", 0.3f));
        // Clears the lock set in ShowFriend(int, ...), so the next friend change can animate.
        isFriendPlaying = false;
    }

    /// <summary>
    /// A new friend name starts the out-and-back animation and loads that player's head image from
    /// a persistent-data file named by playerId. The same name, or any call made while an animation
    /// is running, just rewrites the labels at once.
    /// </summary>
    public void ShowFriend(int score,string name,string playerId)
    {
        if (name != friendNameText.text && !isFriendPlaying)
        {
            isFriendPlaying = true;
            friendName = name;
            friendScore = score;
            PlayFriend();
            LoadImgs.LoadPersistentDataPathImg("head", Application.persistentDataPath + "/" + playerId, headImgTexture);

        }
        else
        {
            if (ScoreMgr.Instance.GetScore() >= score)
            {
                friendText.text = score.ToString();
            }
            else
            {
                friendText.text = score.ToString();
            }
            friendNameText.text = name;
        }
    }

    public void PlayReady()
    {

    }

    /// <summary>
    /// Plays the tween forward, and StopGo reverses it 0.8 s later; Invoke runs on scaled time, so
    /// it stalls while timeScale is 0.
    /// </summary>
    public void PlayNice()
    {
        niceTween.Play();
        Invoke("StopGo", 0.8f);
    }

    void StopGo()
    {
        niceTween.Play(false);
    }

    public void DisMask()
    {
        masked = false;
        sb.CloseShieldButton();
    }

    public void UpdateTimeProg( float prog)
    {
        timeProgressBar.value = prog;
    }

    public void RefreshTimeText(string _time)
    {
        if (timeText != null)
        {
            timeText.text = _time;
        }
    }

    public float GetTimeProg()
    {
        return timeProgressBar.value;
    }

    /// <summary>
    /// When a time text label exists, the bar stays hidden and the label takes its place. Each
    /// hiding call shifts the first two mission trackers 120 units left, so the array needs at
    /// least two entries and repeated calls move them further.
    /// </summary>
    public void HideTimePorg(bool _hide)
    {
        timeProgressBar.gameObject.SetActive(!_hide);
        if (timeText != null)
        {
            timeProgressBar.gameObject.SetActive(false);
            timeText.gameObject.SetActive(!_hide);
        }

        if (_hide)
        {
            missionShowers[0].transform.localPosition += Vector3.left * 120;
            missionShowers[1].transform.localPosition += Vector3.left * 120;
        }
    }

    public void UseSkillTutorial()
    {
        skillShower.OnTutorialUse();
    }

    public void UpdateSkillProg(float prog)
    {
        skillShower.SetShow(prog);
    }

    public void SetSkill(Skill _skill)
    {
        skillShower.SetSkill(_skill);
    }
    
    public void UpdateScore(int score)
    {
        myScoreText.text = score.ToString();
    }

    public void UpdateWave(int wave)
    {
        myWaveText.text = "波次:" + wave.ToString();
    }

    /// <summary>
    /// A 99999 s cooldown holds every skill button on cooldown for the tutorial, and 0 releases
    /// them.
    /// </summary>
    public void TutorialCD(bool isCd)
    {
        if (isCd)
        {
            for(int i = 0; i < skillButton.GetLength(0); i++)
            {
                skillButton[i].skillCd.OnCd(99999f);
            }
        }
        else
        {
            for (int i = 0; i < skillButton.GetLength(0); i++)
            {
                skillButton[i].skillCd.OnCd(0f);
            }
        }
    }

    /// <summary>
    /// Also runs on the "RefreshText" message. In tutorial levels the bomb button shows the local
    /// counter; every other button shows the player's stored count.
    /// </summary>
    public void RefreshText()
    {
        for(int i = 0; i < skillButton.GetLength(0); i++)
        {
            if (skillButton[i]._skill == Skill.BOMB)
            {
                if (LevelMgr.Instance.IsTutorialLevel())
                    skillButton[i].numberLabel.text = numBomb.ToString();
                else
                    skillButton[i].numberLabel.text = Player.Instance.GetGameSkillNum(skillButton[i]._skill).ToString();
            }
            else
            {
                skillButton[i].numberLabel.text = Player.Instance.GetGameSkillNum(skillButton[i]._skill).ToString();
            }
        }
    }

    public UILabel goldText;


    /// <summary>
    /// masked blocks everything. With zero stock outside the tutorial, the item is either bought
    /// and the call retried, or the gold shop opens with the game paused. Otherwise each use costs
    /// one item, starts a 10 s cooldown, reports the use to the server through CastSkillSync and
    /// applies the effect.
    /// </summary>
    public void UseSkill(Skill _skill, Goods _goods, SkillCd _skillCd , UILabel numberLabel,InGameSkill inGameSkill)
    {
        if (masked)
            return;

        ShootPoint.Instance.OnButtonPressed();
        inGameSkill.ButtonAnim();
        // The tutorial bomb never enters this purchase path, because it draws on numBomb instead
        // of stored stock.
        if(Player.Instance.GetGameSkillNum(_skill) == 0 && !LevelMgr.Instance.IsTutorialLevel())
        {
            if(Player.Instance.Gold < _goods.Price)
            {
                Goods midGoods = ResourcesMgr.Instance.GetGoods(_goods.Id);
                goldShop.Open();
                Time.timeScale = 0f;
                ShootPoint.Instance.OnButtonPressed();
            }
            else
            {
                Player.Instance.GetPlayerDao().BuyGoods(Player.Instance, _goods);
                // Calls itself again after buying, so the stock check runs again.
                UseSkill(_skill, _goods, _skillCd, numberLabel, inGameSkill);
            }
            return;
        }
        if (_skill == Skill.BOMB)
        {
            // The tutorial bomb uses the local counter and ends the frozen state. It broadcasts
            // StepAdd only while bombs remain, so the last bomb does not send it.
            if (LevelMgr.Instance.IsTutorialLevel() && !_skillCd.IsCD() && numBomb > 0)
            {
                _skillCd.OnCd(10f);
                numBomb--;
                
                numberLabel.text = numBomb.ToString();
                MonsterListMgr.Instance.DisFrozen();
                if (numBomb > 0)
                {
                    Messenger.Broadcast("StepAdd");
                }
                ShootPoint.Instance.OnFireBlast();
            }
            else if(Player.Instance.GetGameSkillNum(_skill) > 0 && !_skillCd.IsCD() && !MonsterListMgr.Instance.IsSpeedUp)
            {
                _skillCd.OnCd(10f);
                Player.Instance.AddGameSkill(_skill, -1);
                // For bombs, the server report comes before the label update; AddGameSkill has
                // already lowered the local count.
                CastSkillSync(_skill);
                numberLabel.text = Player.Instance.GetGameSkillNum(_skill).ToString();
                if (Player.Instance.GetGameSkillNum(_skill) <= 0)
                {
                    inGameSkill.RefreshTween();
                }

                ShootPoint.Instance.OnFireBlast();
            }
        }
        else if(Player.Instance.GetGameSkillNum(_skill) > 0 && !_skillCd.IsCD())
        {
            _skillCd.OnCd(10f);
            Player.Instance.AddGameSkill(_skill, -1);
            numberLabel.text = Player.Instance.GetGameSkillNum(_skill).ToString();
            if (Player.Instance.GetGameSkillNum(_skill) <= 0)
            {
                inGameSkill.RefreshTween();
            }
            // Here the server report follows the label update, and the switch then dispatches the
            // effect for the skill.
            CastSkillSync(_skill);
            switch (_skill)
            {
                case Skill.AJUST:
                    MonsterListMgr.Instance.OnAjustBird();
                    break;
                case Skill.BOMB:
                    ShootPoint.Instance.OnFireBlast();
                    break;
                case Skill.FROZEN:
                    MonsterListMgr.Instance.OnFrozen();
                    break;
                case Skill.RANDOMSKILL:
                    ShootPoint.Instance.RandomSkill();
                    break;
                case Skill.ADDTIME:
                    ShootPoint.Instance.AddTime();
                    break;
                case Skill.SKILLFULL:
                    ShootPoint.Instance.SkillFull();
                    break;
                case Skill.BOMBCHANGE:
                    ShootPoint.Instance.FireBombChange();
                    break;
                case Skill.BALLBACK:
                    ShootPoint.Instance.BallBack();
                    break;
            }
        }
    }

    /// <summary>
    /// Pausing freezes time, plays the pause tween, raises the mask and saves player data;
    /// OnContinue undoes the first three.
    /// </summary>
    public void OnPauseButton()
    {
        if (masked)
            return;

        Time.timeScale = 0f;
        pauseTween.Play(true);
        OpenMask();
        Player.Instance.SaveData();
        ShootPoint.Instance.OnButtonPressed();
    }

    /// <summary>
    /// The button press is registered before the mask check.
    /// </summary>
    public void OnSkillButton()
    {
        ShootPoint.Instance.OnButtonPressed();
        if(masked || !ShootPoint.Instance.CanSkill())
        {
            return;
        }
        ShootPoint.Instance.CastMySkill();

        ButtonAnim();
    }

    /// <summary>
    /// Stops any running punch on the sprite, found by its name tag, and resets the scale. A fresh
    /// punch then starts 0.01 s later, so rapid presses don't stack scale.
    /// </summary>
    void ButtonAnim()
    {
        iTween.StopByName(cannonSkillSprite, cannonSkillSprite.name);
        cannonSkillSprite.transform.localScale = Vector3.one;
        Invoke("ButtonAnim1",0.01f);
    }

    void ButtonAnim1()
    {
        iTween.PunchScale(cannonSkillSprite, iTween.Hash("amount", new Vector3(0.5f, 0.5f, 0.1f), "time", 1.5f,"name", cannonSkillSprite.name));
    }
    public void OnContinue()
    {
        Time.timeScale = 1f;
        pauseTween.Play(false);
        DisMask();
    }

    public void OnRestartButton()
    {
        isRestart = true;
        lostPanel.ShowLevelUpPanel();
        ShootPoint.Instance.OnButtonPressed();
    }

    public void UpgradeCannonButton()
    {
        MainSceneScript.OpenStartModule(Module.CannonModule, FightMode.SOLO);
        LevelMgr.Instance.LoadLevelByLoading("mainScene");
    }

    /// <summary>
    /// If the reply lists friend scores, the first entry gets the overtake panel; otherwise play
    /// goes straight to the menu. DisLevelUpPanel calls this.
    /// </summary>
    public void CheckIfOverFriend()
    {
        if (regc != null && regc.player_friend_score_msgs.Count > 0)
        {
            PlayerProto.PlayerFriendScoreMsg pfm = regc.player_friend_score_msgs[0];
            OnOverFriends(pfm);
            ShootPoint.Instance.OnButtonPressed();
        }
        else
        {
            OnMenuButton();
        }
        
    }

    public int GetAddedExp()
    {
        if (regc != null)
        {
            return regc.add_exp;
        }
        else
        {
            return 0;
        }
    }

    public bool CheckIsHistoryHighest()
    {
        if (regc != null)
        {
            return regc.is_historymaxscore;
        }
        return false;
    }

    public bool CheckIsWeekHighest()
    {
        if (regc != null)
        {
            return regc.is_weekmaxscore;
        }
        return false;
    }

    public void OnOverButton()
    {
        isRestart = false;

        lostPanel.ShowLevelUpPanel();
        ShootPoint.Instance.OnButtonPressed();
    }

    public void OnRestartLevelButton()
    {
        LevelMgr.Instance.RestartLevel();
        ShootPoint.Instance.OnButtonPressed();
    }

    /// <summary>
    /// After a restart press, endless levels return to the prepare module and other levels to level
    /// select at the current level. Otherwise normal levels open level select with LevelToOpen -1,
    /// and other modes open the main module.
    /// </summary>
    public void OnMenuButton()
    {
        GameStateController.Instance.SetState(GameState.PAUSE);
        if (isRestart )
        {
            if (LevelMgr.Instance.IsEndlessLevel())
            {
                MainSceneScript.OpenStartModule(Module.PreparedModule, FightMode.SOLO);
                LevelMgr.Instance.LoadLevelByLoading("mainScene");
            }
            else
            {
                LevelChooseController.LevelToOpen = LevelMgr.Instance.GetCurLevel();
                MainSceneScript.OpenStartModule(Module.LevelChooseModule, FightMode.SOLO);
                LevelMgr.Instance.LoadLevelByLoading("mainScene");
            }
           
        }
        else
        {
            if (LevelMgr.Instance.IsNormalLevel())
            {
                LevelChooseController.LevelToOpen = -1;
                MainSceneScript.OpenStartModule(Module.LevelChooseModule,FightMode.SOLO);
                LevelMgr.Instance.LoadLevelByLoading("mainScene");
                
            }
            else
            {
                MainSceneScript.OpenStartModule(Module.MainModule, FightMode.SOLO);
                LevelMgr.Instance.LoadLevelByLoading("MainScene");
            }
            
        }
        ShootPoint.Instance.OnButtonPressed();
    }

    /// <summary>
    /// A win opens the level after the player's last level, and a loss reopens that level:
    /// LastLevel 5 with a win gives 6.
    /// </summary>
    public void ContinueStage()
    {
        int levelToOpen = Player.Instance.LastLevel;
        if(isWin)
        {
            levelToOpen++;
        }
        LevelChooseController.LevelToOpen = levelToOpen;
        LevelMgr.Instance.LoadLevelByLoading("mainScene");
    }

    /// <summary>
    /// The lost and revive panels are moved off-screen but not deactivated.
    /// </summary>
    public void OnOverFriends(PlayerProto.PlayerFriendScoreMsg pfm)
    {
        lostPanel.transform.localPosition = disapearPos;
        reLifePanel.transform.localPosition = disapearPos;
        overFriendPanel.gameObject.SetActive(true);
        overFriendPanel.SetUp(pfm.name, pfm.score,pfm.rank, pfm.player_id);
        overFriendPanel.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Wave gold for wave 25: 25/12 = 2, so 3*20*25 - 2*240 = 1020, which the gold-power skill and
    /// buff multipliers then scale; wave 5 gives 100. Normal levels replace this with level*40 on a
    /// first clear past MaxStageId (level 12 gives 480), and 0 on a replay.
    /// </summary>
    int CalcGold()
    {
        int wave = MonsterCreator.Instance.GetWaveIndex();
        // Integer division in both wave/12 terms raises the per-wave rate by 20 every 12 waves.
        int gold = (int)(((wave / 12 + 1) * 20 * (wave) - (wave) / 12 * 240) * (1f + Player.Instance.GetSkillAdd(Skill.GOLDPOWER))*(1f+PlayerTool.GetBuffDelta(Skill.GOLDPOWER)));
        if (LevelMgr.Instance.IsNormalLevel())
        {
            if(LevelMgr.Instance.GetCurLevel() > Player.Instance.MaxStageId)
            {
                gold = LevelMgr.Instance.GetCurLevel() * 40;
            }
            else
            {
                gold = 0;
            }
            
        }
        return gold;
    }

    #region DIALOG_FUCTION
    public void ShowDialog(string _text, Dialog.OKProcess oprocess, Dialog.CancelProcess cprocess)
    {
        dialog.Open(_text, oprocess, cprocess);
    }


    #endregion
    /// <summary>
    /// Picks the diamond pack with the smallest Amount among packs of at least 20, then starts a
    /// cash purchase for it and hands over the loading overlay.
    /// </summary>
    public void BuyDiamand()
    {
        Goods g = null;
        foreach(Goods midGoods in ResourcesMgr.Instance.GoodsList)
        {
            if (midGoods.ItemType == ItemType.Diamond && midGoods.Amount >= 20)
            {
                if (g == null)
                {
                    g = midGoods;
                }
                else if (g.Amount > midGoods.Amount)
                {
                    g = midGoods;
                }
            }
        }
        AndroidPurchaseController.Instance.PurchaseUseCash(g, load);
    }

    /// <summary>
    /// The three lambdas capture these locals before the background request starts. A loss keeps
    /// chapter -1, stage 1 and star 1, while a win fills them from the current level. Boss levels
    /// replace the computed gold with 20.
    /// </summary>
    public void EndGameSync(bool isWin)
    {
        this.isWin = isWin;
        int gold = CalcGold();
        if (LevelConfig.IsBossLevel())
        {
            gold = 20;
        }
        int score = ScoreMgr.Instance.GetScore();
        int waveIndex = MonsterCreator.Instance.GetWaveIndex();
        processor.load = load;
        processor.dialog = dialog;
        int lastLevel = Player.Instance.Level;
        int lastExp = Player.Instance.Exp;
        int chapter = -1;
        int stage = 1;
        int star = 1;
        Dictionary<string, int> _taskDic = ScoreMgr.Instance.GetTaskDic();
        reLifePanel.transform.localPosition = disapearPos;
        reLifePanel.gameObject.SetActive(false);
        if (isWin)
        {
            star = LevelConfig.Star;
            stage = LevelMgr.Instance.GetCurLevel();
            chapter = LevelMgr.Instance.CurChapter;
        }
        // The success callback shows server gold when a reply exists, otherwise the local gold,
        // plus the stage gold gathered during play.
        processor.succProcess = () =>
        {
            lostPanel.gameObject.SetActive(true);
            lostPanel.transform.localPosition = Vector3.zero;
            int gToShow = gold;
            if (regc != null)
            {
                gToShow = regc.gold;
            }
            lostPanel.Init(lastExp,lastLevel,score,gToShow+LevelConfig.NowGold,0.4f,isWin, 1);
            AndroidUtil.EndGame(lastLevel);
            
        };

        // Sends the round results, stores the reply in regc, then calls UseAllSkillItem.
        processor.threadProcess = () =>
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("chapterId", chapter);
            dic.Add("verifystr", Player.Instance.GameId);
            dic.Add("gold", gold);
            dic.Add("waveAmount", waveIndex);
            dic.Add("stageId", stage);
            dic.Add("star", star);
            dic.Add("score", score);
            dic.Add("taskProcessDic", _taskDic);
            dic.Add("stageGold", LevelConfig.NowGold);
            regc = (ResponseMsgProto.ResponseEndGameCmd)Player.Instance.GetPlayerDao().EndGame(Player.Instance, dic);
            PlayerTool.UseAllSkillItem();

        };
        // The dialog callback shows the panel with the locally computed gold, without stage gold
        // added.
        processor.dialogProcess = () =>
        {
            lostPanel.gameObject.SetActive(true);
            lostPanel.transform.localPosition = Vector3.zero;

            lostPanel.Init(lastExp, lastLevel, score, gold, 0.4f, isWin, 1);
        };

        processor.OpenLoadAndStartThread(0);

    }

    NetThreadProcessor processor = new NetThreadProcessor();
    NetThreadProcessor skillProcessor = new NetThreadProcessor();

    /// <summary>
    /// Reports one item used for the skill; the success callback does nothing. skillProcessor is
    /// reused, so each call replaces the previous callbacks.
    /// </summary>
    public void CastSkillSync(Skill _skill)
    {
        skillProcessor.load = load;
        skillProcessor.dialog = dialog;
        skillProcessor.succProcess = () =>
        {

        };

        skillProcessor.threadProcess = () =>
        {

            Player.Instance.GetPlayerDao().UseItem(Player.Instance, PlayerTool.GetPlayerItemBySkill(_skill).ItemId, 1);
        };
        skillProcessor.StartTread();
    }

    private static NetThreadProcessor.SuccProcess du;

    void EndGameTheard()
    {
        
    }

    /// <summary>
    /// A win goes straight to the end-game request; OnGameLost instead shows the revive panel in
    /// its unpaid state.
    /// </summary>
    public void OnGameWin()
    {
        OpenMask();
        ShootPoint.Instance.OnButtonPressed();
        EndGameSync(true);
    }

    public void OnGameLost()
    {
        OpenMask();
        reLifePanel.gameObject.SetActive(true);
        reLifePanel.transform.localPosition = Vector3.zero;
        reLifePanel.SetUp(false);
        ShootPoint.Instance.OnButtonPressed();
    }

    /// <summary>
    /// Closes the revive offer, lowers the mask and restores normal time.
    /// </summary>
    public void DisReLife()
    {
        DisMask();
        reLifePanel.transform.localPosition = disapearPos;
        reLifePanel.gameObject.SetActive(false);
        Time.timeScale = 1;
    }

    /// <summary>
    /// Normal levels send no end-game request here. Endless levels get their result panel from
    /// EndGameSync's callbacks instead of OnLost.
    /// </summary>
    public void OnGameOver()
    {
        if (!LevelMgr.Instance.IsNormalLevel())
        {
            EndGameSync(false);
        }

        ShootPoint.Instance.OnButtonPressed();
        if (!LevelMgr.Instance.IsEndlessLevel())
        {
            lostPanel.gameObject.SetActive(true);
            lostPanel.transform.localPosition = Vector3.zero;
            lostPanel.OnLost(1);
        }
    }

    public void ShowLevelUpPanel(int numDimand,int numGold, int numHealth,float addScore)
    {
        levelUpPanel.gameObject.SetActive(true);
        levelUpPanel.transform.localPosition = Vector3.zero;
        levelUpPanel.SetUp(numDimand,numGold,numHealth,addScore);
    }
    
    /// <summary>
    /// Moves the panel 2000 units up and deactivates it, then goes on to the friend-overtake check.
    /// </summary>
    public void DisLevelUpPanel()
    {
        levelUpPanel.transform.localPosition = Vector3.up * 2000;
        levelUpPanel.gameObject.SetActive(false);
        CheckIfOverFriend();
    }

    /// <summary>
    /// Shares processor with EndGameSync and overwrites its threadProcess to send the tutorial-done
    /// request.
    /// </summary>
    public void OnTutorialOver()
    {
        Time.timeScale = 1;
        tutorialPanel.gameObject.SetActive(true);
        tutorialPanel.transform.localPosition = Vector3.zero;
        processor.dialog = dialog;
        processor.threadProcess = () => Player.Instance.GetPlayerDao().DoneNewerGuide(Player.Instance);
        processor.StartTread();
    }

    public void OnDetailButton()
    {
        lostPanel.transform.localPosition = disapearPos;
        lostPanel.gameObject.SetActive(false);
    }

    public void OnBackToLost()
    {
        lostPanel.gameObject.SetActive(true);
        lostPanel.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Next level ids below 10 load directly; at 10 or above, the main scene loads instead.
    /// </summary>
    public void OnNextButton()
    {
        if (LevelMgr.Instance.GetNextLevel() < 10)
        {
            LevelMgr.Instance.LoadNextLevel();
        }
        else
        {
            LevelMgr.Instance.LoadLevelByLoading("MainScene");
        }
        ShootPoint.Instance.OnButtonPressed();
    }

    /// <summary>
    /// Each colour button selects a shot kind by number: blue 3, yellow 1, green 2.
    /// </summary>
    public void OnBlue()
    {
        ShootPoint.Instance.SetNowKind(3);
        ShootPoint.Instance.OnButtonPressed();
    }

    public void OnYellow()
    {
        ShootPoint.Instance.SetNowKind(1);
        ShootPoint.Instance.OnButtonPressed();
    }

    public void OnGreen()
    {
        ShootPoint.Instance.SetNowKind(2);
        ShootPoint.Instance.OnButtonPressed();
    }

    /// <summary>
    /// The friend widget is hidden while the ball shower is up, and OnDisBallShower asks for it
    /// back.
    /// </summary>
    public void OnBallShower(List<int> _list)
    {
        ShowFriend(false);
        ballShower.gameObject.SetActive(true);
        ballShower.SetUp(_list);

    }

    public void OnDisBallShower()
    {
        ShowFriend(true);
        ballShower.gameObject.SetActive(false);
    }

    public void AddBallShowerIndex()
    {
        ballShower.AddIndex();
    }

}
