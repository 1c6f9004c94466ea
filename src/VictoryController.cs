/*
 * Tracks a stage's win conditions and calls MonsterListMgr.Instance.OnGameWin when one is met.
 * Start resets every target to a high default, then reads the stage's condition list to set the
 * clear, combo, score and time targets. Tutorial levels skip Start's setup and every handler. The
 * handlers receive cleared bird kinds, new scores and combo kinds, and each also checks that the
 * stage has the matching condition.
 */
using UnityEngine;

public class VictoryController : SingletonDestroyable<VictoryController>
{
    public static VictoryController Instance
    {
        get
        {
            return mInstance as VictoryController;
        }
        set { mInstance = value; }
    }


    /// <summary>
    /// -1 means no time limit; Update does its timing only when this is positive.
    /// </summary>
    private float startTime = -1;//开始时间
    private float limitTime = 10000;//限时时间

    private float lastTime = 0f;
    /// <summary>
    /// The 99999 defaults keep a target out of reach when the stage lacks that condition.
    /// </summary>
    private int tarNumCombo = 99999;
    private int tarComboKind = 1;
    private int numCombo = 0;
    private int tarNumClear = 99999;
    private int tarScore = 99999; 

    private int numCleared = 0;//消除的数量
    private int tarKind = 0;//消除的种类
       

    void Start()
    {
        startTime = -1; limitTime = 10000;

        numCombo = 0;
        tarScore = 99999;
        tarNumCombo = 99999;
        tarComboKind = 1;

        numCleared = 0;
        tarKind = 0;
        tarNumClear = 99999;

        if (LevelMgr.Instance.IsTutorialLevel())
        {
            return;  
                      
        }


        foreach (VictoryCondition p in  MonsterCreator.Instance.Stage.GetVictoryConditionList())
        {

            switch ((CONDITIONKIND)p.VictoryConditionId)
            {
                // Value1 is the count and Value2 the kind, both truncated to int.
                case CONDITIONKIND.CLEARBIRD: tarNumClear = (int)p.Value1; tarKind = (int)p.Value2; break;
                case CONDITIONKIND.COMBO: tarNumCombo = (int)p.Value1; tarComboKind = (int)p.Value2; break;
                case CONDITIONKIND.DEFEATBAD: break;
                case CONDITIONKIND.SAVE: break;
                case CONDITIONKIND.SCORE: tarScore = (int)p.Value1; break;
                case CONDITIONKIND.TIMELIMIT: startTime = Time.time; limitTime = p.Value1; break;
            }
        }
    }

    public void OnBirdCleared(int kind)
    {
        if (LevelMgr.Instance.IsTutorialLevel())
        {
            return;

        }

        if (MonsterCreator.Instance.Stage.HasCondition(CONDITIONKIND.CLEARBIRD) && kind == tarKind)
        {
            this.numCleared++;
            // This is an equality test, so with a target of 10 the win fires only on the tenth
            // matching clear.
            if (numCleared == tarNumClear)
            {
                MonsterListMgr.Instance.OnGameWin();
            }

        }
    }

    public void OnScoreChanged(int score)
    {
        if (LevelMgr.Instance.IsTutorialLevel())
        {
            return;

        }
        if (MonsterCreator.Instance.Stage.HasCondition(CONDITIONKIND.SCORE))
        {
            // The win fires on every call while the score is at or above the target, not only on
            // the first crossing.
            if (score >= tarScore)
            {
                MonsterListMgr.Instance.OnGameWin();
            }
        }
    }

    public void OnComboChanged(int comboKind)
    {
        if (LevelMgr.Instance.IsTutorialLevel())
        {
            return;

        }
        if (MonsterCreator.Instance.Stage.HasCondition(CONDITIONKIND.COMBO))
        {
            // Only combos at or above the target kind count; with target kind 2 and count 3, kinds
            // 1,2,3,2 reach a count of 3 on the fourth call and win.
            if (comboKind >= tarComboKind)
            {
                numCombo++;
                if (numCombo >= tarNumCombo)
                {
                    MonsterListMgr.Instance.OnGameWin();
                }
            }
        }
    }

    void Update()
    {
        // Runs at most once a second, and only when Start read a time limit.
        if (startTime > 0 && Time.time - lastTime > 1.0f)//start time 只针对timelimit
        {
            lastTime = Time.time;

            if (Time.time - startTime > limitTime)
            {
            }
        }

    }
        
}
