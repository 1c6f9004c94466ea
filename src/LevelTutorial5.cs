/*
 * Fifth-level tutorial about skill bonuses. Step 0 places an ERASE bonus at (300, -100), and step
 * 2 lets a shot through only when aimed within 5 degrees of that point. A closing message then
 * returns control. No ball sequence is set; ChangeList here only calls TutorialCD(true).
 */
using UnityEngine;


/*
 * 第5关引导
 */


public class LevelTutorial5 : LevelTutorial {
    /// <summary>
    /// Time.time at step 8's start; taps in step 8 count only after more than 1 s.
    /// </summary>
    private float waitTime;
	// Use this for initialization
	void Start ()
	{
		base.Start();
		step = 0;
		
		// StepCheck runs before ChangeList is even scheduled, unlike the other levels.
		StepCheck();
		Invoke ( "ChangeList", 0.01f  );
	}

	void ChangeList()
	{
        InGameUI.Instance.TutorialCD(true);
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
    /// Same screen-to-world aim test as CheckPos, but against a fixed point and with a tighter
    /// angle.
    /// </summary>
    void CheckGetSkill(FingerEvent e)
    {
        Vector3 realPoint = e.Position - new Vector2(Screen.width / 2f, Screen.height / 2f);

        // Matches the spot where StepCheck step 0 created the bonus.
        Vector3 end = new Vector3(300, -100, 0);  // getBonus 检查位置
        end.z = 0;

        // 屏幕坐标到世界坐标转换
        float ratio = BackgroundHeightAdaption.CameraHeight * 2 / Screen.height;
        realPoint = realPoint * ratio;
        Vector3 v1 = realPoint - ShootPoint.Instance.transform.position;
        Vector3 v2 = (end - ShootPoint.Instance.transform.position);

        v1.Normalize();
        v2.Normalize();

        // 条件触发
        if (Mathf.Abs(Vector3.Angle(v1, v2)) < 5)
        {
            step++;

            ShootPoint.Instance.OnFingerUp(e);
            // Unlike CheckPos, no CancelButtonPress comes before the shot; WaveRest(2) is called
            // after it.
            MonsterListMgr.Instance.WaveRest(2);
        }
        else
        {
            ShootPoint.Instance.CancelButtonPress();
        }
    }
	void CheckAdd(FingerEvent e)
	{
		int n_step = step;

		switch (step)
		{
		case 1:
			step++;
			break;
		case 2:
			CheckGetSkill(e);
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
                SkillBonusMgr.Instance.CreateBonusAt(new Vector3(300, -100, 0), Skill.ERASE, true);
	            Invoke("StepAdd", 5.0f);
	            break;
	        case 1:
                ShowLabel("消除小球或使用道具可以在地图上生成技能。", firstT);

	            MonsterListMgr.Instance.OnFrozenByTutorial();

	            break;

	        case 2:
                ShowLabel("用小球撞击试试吧!", firstT);
	           

                foreach (Monster item in MonsterListMgr.Instance.GetMyList())
                {
                    item.Dark(true);
                }
			
                // Hand placed 100 units above the bonus at (300, -100), at z -6.
                InGameUI.Instance.ShowHandAt(new Vector3(300, -0, -6));
			
	            break;

	        case 3:
            DisLeadAndWait(1.5f);
                break;
	        case 4:
                ShowLabel("请好好利用这些技能吧！", firstT);
                
                MonsterListMgr.Instance.OnFrozenByTutorial();

                // Skips steps 5 to 7 and starts step 8's 3 s timer while this label shows.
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

                // Unfreezes what step 4 froze, since no DisLeadAndWait follows it.
                MonsterListMgr.Instance.DisFrozen();

                BossMgr.Instance.SetCanFire(true);
                DisLabel();
                TakeShootPoint(false);
            InGameUI.Instance.TutorialCD(false);
	            break;
	    }
	}

    void StepAdd()
    {
        step++;
        StepCheck();
    }
}
