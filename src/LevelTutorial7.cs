/*
 * Seventh-level tutorial for a paid skill, run only once per PlayerPrefs store. Start adds a
 * player game item and refreshes the UI, then shows the skill hand. A tap in step 1 starts polling
 * the skill bonus count. When more than two bonuses exist the guidance clears, then the closing
 * message runs. Steps 4 to 9 work as in levels four to six.
 */
using UnityEngine;

/*
 * 第7关引导
 */

public class LevelTutorial7 : LevelTutorial {
    /// <summary>
    /// Time.time at step 8's start; taps count only more than 1 s after it.
    /// </summary>
    private float waitTime;
	// Use this for initialization
	void Start ()
	{
		// HasKey checks only presence, so writing the key below marks the tutorial as done before
		// it runs.
		if (PlayerPrefs.HasKey("7Tutorial"))
		{
			return;
		}	
		PlayerPrefs.SetString("7Tutorial", string.Empty);

		base.Start();
		step = 0;

        Player.Instance.AddPlayerGameItem(25, 1);

		// Runs after AddPlayerGameItem, so the refreshed text follows the item change.
		InGameUI.Instance.RefreshText();
		StepCheck();
	}
	void ChangeList()
	{
	}
	void OnFingerUp(FingerEvent e)
	{
		if (step>0)
		{
			CheckAdd(e);
		}
	}
	void OnFingerDown(FingerEvent e)
	{
	}
    /// <summary>
    /// Polled every 0.1 s once started; at 3 or more bonuses it stops polling and StepAdd moves to
    /// step 3. The count is logged on every poll.
    /// </summary>
    void CheckBonus()
    {
        Debug.Log("SkillBonusMgr.Instance.GetNumBonus()>>" + SkillBonusMgr.Instance.GetNumBonus());
        if (SkillBonusMgr.Instance.GetNumBonus() > 2)
        {
            CancelInvoke("CheckBonus");
            StepAdd();
        }
    }
	void CheckAdd(FingerEvent e)
	{
		int n_step = step;
		switch (step)
		{
		case 1:
                step++;
                // Polling starts 0.32 s after this tap. Taps in step 2 do nothing, so only
                // CheckBonus can end it.
                InvokeRepeating("CheckBonus", 0.32f, 0.1f);
			break;
		case 2:

			break;
		case 3:
			
			break;
		case 4:
			step++;
			break;
		case 5:

			break;
		case 6:

			break ;
		case 8:
			if (Time.time-waitTime>1)
			{
				step++;
			}
			break;
		}

		if (n_step!=step)
		{
			StepCheck();
		}
	}
	protected override void StepCheck()
	{
        switch (step)
        {
            case 0:
                Invoke("StepAdd", 5.0f);
                break;
            case 1:
                ShowLabel("我们来尝试使用技能吧！（本次免费）", firstT);

                MonsterListMgr.Instance.OnFrozenByTutorial();

                InGameUI.Instance.ShowPaySkillHand(true);
                break;

            case 2:
                break;
            case 3:

                InGameUI.Instance.ShowPaySkillHand(false);
			
                // Waits 1 s instead of 1.5 s before step 4.
                DisLeadAndWait(1f);

			    break;
			
            case 4:
                ShowLabel("合理的使用道具,任何困难都不怕了!", firstT);

                MonsterListMgr.Instance.OnFrozenByTutorial();

                // Jumps from 4 to 8 within this call, skipping cases 5 to 7.
                step = 8;
                StepCheck();

                break;
			
            case 5:
                break;

            case 6:
                break;

            case 7:
                break;

            case 8:
                waitTime = Time.time;
                Invoke("StepAdd", 3);
                break;

            case 9:

                // Unfreezes the monsters that step 4 froze, then returns touches to ShootPoint.
                MonsterListMgr.Instance.DisFrozen();

                BossMgr.Instance.SetCanFire(true);
                DisLabel();
                TakeShootPoint(false);
                break;
        }
	}

    void StepAdd()
    {
        step++;
        StepCheck();
    }
}
