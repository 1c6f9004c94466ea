/*
 * Drives the end-of-round result panel. Init fills the labels for a win or a loss and starts a
 * chain of timed steps. A one-second tween counts the score up, and its completion starts the
 * experience bar sequence. In that sequence ScoreComplete and ProgComplete call each other once
 * per level gained, collecting level rewards and setting isLevelUped. Win rounds also get delayed
 * gold and life counters keyed to the star count, and every round shows a record badge after half
 * a second. ShowLevelUpPanel reads the state the bar sequence leaves behind, and OnLost swaps to
 * the loss view.
 */
using UnityEngine;

public class LostPanel : MonoBehaviour
{
    public UILabel nowScoreLabel;
    public UILabel nowScoreLabel2;
    public UILabel maxScoreLabel;
    public UILabel levelLabel;
    public UILabel goldLabel;
    public UISlider levelProg;
    public StarShower starUI;
    public UILabel addExpLabel;
    public UILabel goldAdd;
    public UILabel scoreAdd;

    public UILabel lostLabel;
    public UILabel liveLabel;
    public ParticleSystem overPar;

    public GameObject winPanel;
    public GameObject lostPanel;

    public UISprite histroyHighestSprite;
    public UISprite weekHighestSprite;

    public Animation histroyAnim;
    public Animation weekAnim;

    public LostShower myLostShower;

    private bool isGrowing;
    /// <summary>
    /// Start value of the bar for the next pass: the pre-round fill on the first pass and 0 on
    /// every pass after it.
    /// </summary>
    private float lastPercent;
    /// <summary>
    /// Levels still to animate. Init sets it to the levels gained, each bar pass decrements it, and
    /// the sequence stops once it is below zero.
    /// </summary>
    private int addLevel;

    /// <summary>
    /// Level rewards summed over every level passed during the bar sequence, later handed to the
    /// level-up panel.
    /// </summary>
    private int numHealth;
    private int numGold;
    private int numDimand;
    private float addScore;

    /// <summary>
    /// Set by the first bar pass that crosses a level, and read by ShowLevelUpPanel to choose
    /// between the level-up panel and the friend comparison.
    /// </summary>
    private bool isLevelUped;

    private int _gold;
    private float overParTime;

    /// <summary>
    /// Target of the current bar pass: 1 while more levels remain, otherwise the fraction of the
    /// current level's experience.
    /// </summary>
    private float distProgValue = -1;
	/// <summary>
	/// Loads the four clips that Init and HighestScore play later.
	/// </summary>
	void Awake()
	{
        SoundMgr.Instance.LoadSound("num");
        SoundMgr.Instance.LoadSound("bestScore");
        SoundMgr.Instance.LoadSound("jiayou");
        SoundMgr.Instance.LoadSound("zan");
        addLevel = 0;
        lastPercent = 0;
	}

    private int CalcExp()
    {
        return InGameUI.Instance.GetAddedExp();
    }

	/// <summary>
	/// lastExp and lastLevel are the values before the round, while Player.Instance Level and Exp
	/// hold the values after it. The bar sequence animates between the two.
	/// </summary>
	public void Init(int lastExp, int lastLevel, int score, int gold, float prog, bool isWin = false, int numStar = 1)
	{
        numHealth = 0;
        numGold = 0;
        numDimand = 0;
        addScore = 0;
        isLevelUped = false;

        winPanel.SetActive(true);
        lostPanel.SetActive(false);

        _gold = gold;

        if (isWin)
        {
            starUI.gameObject.SetActive(true);
            nowScoreLabel2.gameObject.SetActive(true);
            nowScoreLabel.gameObject.SetActive(true);
            nowScoreLabel.text = string.Empty;
            maxScoreLabel.gameObject.SetActive(true);
            maxScoreLabel.text = "第 " + LevelMgr.Instance.GetCurLevel() + " 关";
            if (LevelMgr.Instance.GetCurLevel() > 10000)
            {
                maxScoreLabel.text = "BOSS关";
            }

            starUI.SetUp(LevelConfig.Star);
            goldLabel.text = "0";
            // Later steps wait longer the more stars there are, and only three stars also shows a
            // life. For a Star value outside 1 to 3, no gold tween is scheduled and overParTime
            // keeps its previous value.
            switch (LevelConfig.Star)
            {
                case 1:
                    Invoke("AddGold", 1.3f);
                    overParTime = 1.5f;
                    break;
                case 2:
                    Invoke("AddGold", 1.8f);
                    overParTime = 2f;
                    break;
                case 3:
                    Invoke("AddGold", 2.5f);
                    Invoke("AddLive", 2.8f);
                    overParTime = 3.5f;
                    break;
            }
            levelLabel.text = "LV." + lastLevel.ToString();
            addExpLabel.text = "+" + CalcExp();
            float goldAddition = PlayerTool.GetBuffDelta(Skill.GOLDPOWER);
            goldAdd.text = (int)(goldAddition * 100) + "%";
            // Multiplies three bonuses and subtracts 1 to show the net gain. For example, a level
            // bonus of 0.5, a skill bonus of 0.5 and a buff of 0 give 1.5 × 1.5 × 1 − 1 = 1.25,
            // shown as 125%. The int cast truncates.
            float scoreAddition = (1 + PlayerTool.GetLevelScoreAdd(Player.Instance.Level))
            * (Player.Instance.GetSkillAdd(Skill.SCOREPOWER) + 1) 
            * (1 + PlayerTool.GetBuffDelta(Skill.SCOREPOWER)) - 1;
            scoreAdd.text = (int)(scoreAddition * 100) + "%";
            if (lostLabel != null)
            {
                lostLabel.text = "继续闯关";
            }
        }
        else
        {
            starUI.gameObject.SetActive(false);
            nowScoreLabel2.gameObject.SetActive(false);
            nowScoreLabel.gameObject.SetActive(true);
            maxScoreLabel.gameObject.SetActive(true);
            maxScoreLabel.text = "历史最高分:" + Player.Instance.MaxScore;

            // On a loss the gold is shown at once, with no count-up.
            goldLabel.text = gold.ToString();
            levelLabel.text = "LV." + lastLevel.ToString();
            addExpLabel.text = "+" + CalcExp();
            float goldAddition = PlayerTool.GetBuffDelta(Skill.GOLDPOWER);
            goldAdd.text = (int)(goldAddition * 100) + "%";
            float scoreAddition = (1 + PlayerTool.GetLevelScoreAdd(Player.Instance.Level))
            * (Player.Instance.GetSkillAdd(Skill.SCOREPOWER) + 1)
            * (1 + PlayerTool.GetBuffDelta(Skill.SCOREPOWER)) - 1;
            scoreAdd.text = (int)(scoreAddition * 100) + "%";
        }
         
        Level thisLevel = ResourcesMgr.Instance.GetLevel(lastLevel);
        // Levels gained this round and the bar's starting fill. For example, 30 of 120 experience
        // at the old level gives 0.25.
        addLevel = Player.Instance.Level - lastLevel;
        lastPercent = (float)lastExp / ResourcesMgr.Instance.GetLevelExp(lastLevel);
        levelProg.value = lastPercent;

        iTween.ValueTo(gameObject, iTween.Hash(new object[]{
            "from",0,
            "to",(float)score,
            "time",1f,
            "onupdate","OnScoreUpdate",
            "oncomplete","ScoreComplete",
            "ignoretimescale",true
        }));
        distProgValue = addLevel > 0 ? 1 : (float)Player.Instance.Exp / ResourcesMgr.Instance.GetLevelExp(Player.Instance.Level);
        SoundMgr.Instance.PlaySound("num", false);

        // Invoke runs on scaled time, so the scale is restored here for the delayed particle,
        // gold, life and badge calls. The tweens ignore the time scale.
        Time.timeScale = 1;
        Invoke("overParPlay",overParTime);

        // A failed panel refresh is only logged, and the sequence continues.
        try
        {
            gameObject.GetComponent<UIPanel>().Refresh();
        }
        catch
        {
            Debug.Log(">>>panel refresh failed");
        }

        Invoke("HighestScore", 0.5f);
	}

    private void overParPlay()
    {
        overPar.Play();
    }

    /// <summary>
    /// Counts gold up from 0 to the amount stored by Init over one second of unscaled time. It is
    /// scheduled only for win rounds.
    /// </summary>
    private void AddGold()
    { 
        Debug.Log(gameObject.name);
        iTween.ValueTo(gameObject, iTween.Hash(new object[]{
            "from",0,
            "to",(float)_gold,
            "time",1f,
            "onupdate","OnGoldUpdate",
            "ignoretimescale",true,
        }));
    }

    private void AddLive()
    {
        liveLabel.text = "1";
    }

    /// <summary>
    /// Checks in priority order and acts on the first match only: a history record, then a week
    /// record, each with badge, animation and two sounds. Otherwise it plays a single sound chosen
    /// by level type.
    /// </summary>
    private void HighestScore()
    {
        if (InGameUI.Instance.CheckIsHistoryHighest())
        {
            histroyHighestSprite.gameObject.SetActive(true);
            histroyAnim.Play();
            SoundMgr.Instance.PlaySound("bestScore", false);
            SoundMgr.Instance.PlaySound("zan", false);
        }
        else if (InGameUI.Instance.CheckIsWeekHighest())
        {
            weekHighestSprite.gameObject.SetActive(true);
            weekAnim.Play();
            SoundMgr.Instance.PlaySound("bestScore", false);
            SoundMgr.Instance.PlaySound("zan", false);
        }
        else if (LevelMgr.Instance.IsEndlessLevel())
        {
            SoundMgr.Instance.PlaySound("jiayou", false);
        }
        else if (LevelMgr.Instance.IsNormalLevel())
        {
            SoundMgr.Instance.PlaySound("zan", false);
        }
    }

    /// <summary>
    /// Adds the level's Reward entries under keys 2, 1 and 3 to the diamond, gold and health
    /// totals; a missing key adds nothing. addScore is assigned, not summed, so after several
    /// level-ups it holds the last level's ScoreAddition × 100.
    /// </summary>
    private void AddReward(int level)
    {
        Level lastLevel = ResourcesMgr.Instance.GetLevel(level);
        if (lastLevel.Reward.ContainsKey(2))
        {
            numDimand += lastLevel.Reward[2];
        }
        if (lastLevel.Reward.ContainsKey(1))
        {
            numGold += lastLevel.Reward[1];
        }
        if (lastLevel.Reward.ContainsKey(3))
        {
            numHealth += lastLevel.Reward[3];
        }
        addScore = lastLevel.ScoreAddition * 100;
    }

    /// <summary>
    /// Switches to the loss view and lets myLostShower fill in the mission results. If lostLabel is
    /// assigned, it gets the retry caption.
    /// </summary>
    public void OnLost(int level = 1)
    {
        if (lostLabel != null)
        {
            lostLabel.text = "再试一次";
        }

        winPanel.SetActive(false);
        lostPanel.SetActive(true);

        myLostShower.SetUp();
    }

    public void ShareScore()
    {
        Debug.Log(">>>fdsaf");
        overPar.gameObject.SetActive(false);
        StartCoroutine(LoadImgs.GetCapture());
    }

    /// <summary>
    /// Runs one bar pass and is re-entered from ProgComplete until addLevel drops below zero. With
    /// no experience gained, the bar stays where it is. Example: old level 3, new level 5, so
    /// addLevel is 2. Pass one fills from lastPercent to 1 and rewards level 3. Pass two fills from
    /// 0 to 1 and rewards level 4. Pass three fills from 0 to Exp/levelExp(5) with no reward,
    /// leaving addLevel at −1.
    /// </summary>
    private void ScoreComplete()
    {
        if (InGameUI.Instance.GetAddedExp() < 1)
        {
            return;
        }
        iTween.ValueTo(gameObject, iTween.Hash(new object[]{
            "from",lastPercent,
            "to",distProgValue,
            "time",0.3f,
            "onupdate","OnProgUpdate",
            "oncomplete","ProgComplete",
            "ignoretimescale",true
        }));

        // The reward belongs to the level being left, Level − addLevel, so it is taken before the
        // counter drops.
        if (addLevel > 0)
        {
            AddReward(Player.Instance.Level - addLevel);
            isLevelUped = true;
        }

        addLevel--;
        lastPercent = 0f;
    }

    private void OnScoreUpdate(float score)
    {
        nowScoreLabel.text = ((int)score).ToString();
        nowScoreLabel2.text = "得分:" + ((int)score).ToString();
    }

    private void OnGoldUpdate(float gold)
    {
        goldLabel.text = ((int)gold).ToString();        
    }

    /// <summary>
    /// After each pass it shows the level now reached. When addLevel is 0, the target becomes the
    /// fraction at the new level; at −1 the chain ends.
    /// </summary>
    private void ProgComplete()
    {
        if (addLevel > -1)
        {
            levelLabel.text = "LV." + (Player.Instance.Level - addLevel).ToString();
            distProgValue = addLevel > 0 ? 1 : (float)Player.Instance.Exp / ResourcesMgr.Instance.GetLevelExp(Player.Instance.Level - addLevel);
            ScoreComplete();
        }
    }

    /// <summary>
    /// It reports a level-up only after the bar sequence has run a pass that crossed a level.
    /// Otherwise it hands over to the friend comparison.
    /// </summary>
    public void ShowLevelUpPanel()
    {
        if (isLevelUped)
        {
            InGameUI.Instance.ShowLevelUpPanel(numDimand, numGold, numHealth, addScore);
        }
        else
        {
            InGameUI.Instance.CheckIfOverFriend();
        }
    }

    private void OnProgUpdate(float prog)
    {
        levelProg.value = prog;
    }
}
