/*
 * Third-level tutorial, run only when the current cannon level has an ERASE2 skill value. It
 * guides one shot at a lit pair and then waits until the shooter's current kind stops being a
 * normal one. After that it guides a second shot and closes. Skill progress is added during the
 * intro wait. The step counter advances through StepAdd timers and finger-up taps filtered by
 * CheckAdd.
 */
using UnityEngine;
using System.Collections.Generic;
/*
 * 第3关引导
 */

public class LevelTutorial3 : LevelTutorial {
    /// <summary>
    /// Time.time at which step 8 began; taps in step 8 count only once more than 1 s has passed.
    /// </summary>
    float waitTime;
	// Use this for initialization
	void Start ()
	{
		// Without that skill entry, Start returns before base.Start, so no panel is found, no step
		// is staged and ChangeList is never scheduled.
		if( !Player.Instance.GetCurCannonLevelInfo().GetSkillValueDic().ContainsKey( (int)Skill.ERASE2 ) )
		{
			return;
		}	
		
		base.Start();
		step = 0;
		
		Invoke ( "ChangeList", 0.01f  );
		StepCheck();
	}

	void ChangeList()
	{
        InGameUI.Instance.TutorialCD(true);

        List<int> list = new List<int>();

			 list.Add(1) ;
			 list.Add(1) ;
			 list.Add(3) ;
			 list.Add(3) ;
			 list.Add(1) ;
			 list.Add(1) ;
			 list.Add(2) ;
			 list.Add(2) ;
			 list.Add(3) ;
			 list.Add(3) ;
			 list.Add(3) ;
			 list.Add(3) ;
			 list.Add(2) ;
			 list.Add(2) ;    
			 list.Add(1) ;
			 list.Add(1) ;
			 list.Add(3) ;
			 list.Add(3) ;
			 list.Add(1) ;
			 list.Add(1) ;
			 list.Add(2) ;
			 list.Add(1) ;

			 list.Add(3) ;
			 list.Add(2) ;
			 list.Add(1) ;
			 list.Add(3) ;
			 list.Add(2) ;
			 list.Add(3) ;

			 list.Add(0) ;
			 
		// Reversed, so the last value added comes first in MonsterListMgr's tutorial list.
		list.Reverse();
		MonsterListMgr.Instance.SetRemoveListForTutorial(list);

		ShootPoint.Instance.SetNowKind(3);
		ShootPoint.Instance.SetNextKind(2);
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

	void CheckAdd(FingerEvent e)
	{
		int n_step = step;

		switch (step)
		{
		case 1:
			step++;
			break;
		case 2:
			// Aims at monster 10; StepCheck lights monsters 9 and 10 and puts the hand on 9.
			CheckPos(e,10);
			break;
		case 3:
			break;
		case 4:
			step++;
			break;
		case 5:
			// Advances only once UtilAlgorithm.IsNormalBird rejects ShootPoint's current kind; the
			// pending press is cancelled when it does.
			if (!UtilAlgorithm.IsNormalBird(ShootPoint.Instance.GetNowKind()))
			{
				ShootPoint.Instance.CancelButtonPress();
				step++;
			}
			break;
		case 6:
			CheckPos(e,3);
			break ;
		case 8:
			// Example: step 8 starts at Time.time 10.0. A tap at 10.6 is ignored, while a tap at
			// 11.2 moves to step 9; otherwise the Invoke ends step 8 at 13.0.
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
	            Invoke("StepAdd", 6.0f);

	            // Runs alongside the 6 s intro wait, before step 5 asks for the skill.
	            ShootPoint.Instance.AddSkillProg(100);
	            break;
	        case 1:
                ShowLabel("发射一个小球造成多次消除,就是传说中的连消！", firstT);

	            MonsterListMgr.Instance.OnFrozenByTutorial();

	            break;

	        case 2:
                ShowLabel("现在，我们来试一试！", firstT);
	           

                foreach (Monster item in MonsterListMgr.Instance.GetMyList())
                {
                    item.Dark(true);
                }

                MonsterListMgr.Instance.GetMyList()[9].Dark(false);
                MonsterListMgr.Instance.GetMyList()[10].Dark(false);

                InGameUI.Instance.ShowHandAt(MonsterListMgr.Instance.GetMyList()[9].transform.position + new Vector3(0, 80, -1));
			
	            break;

	        case 3:
                ShootPoint.Instance.SetNextKind(2);

                // Waits 2 s here rather than 1.5 s before step 4.
                DisLeadAndWait(2.0f);
                break;
	        case 4:
                ShowLabel("漂亮！制造连消可以获得宝石,增加能量哦~", firstT);

                MonsterListMgr.Instance.OnFrozenByTutorial();
	            break;
	        case 5:
                ShowLabel("我们来尝试使用炮塔技能把！", firstT);


                // This skill hand stays up until step 6 hides it.
                InGameUI.Instance.skillShower.hand.SetActive(true);
	            break;

	        case 6:
                ShowLabel("尝试在更合适的位置发射小球把！", firstT);
                InGameUI.Instance.skillShower.hand.SetActive(false);

                foreach (Monster item in MonsterListMgr.Instance.GetMyList())
                {
                    item.Dark(true);
                }
                MonsterListMgr.Instance.GetMyList()[4].Dark(false);
                InGameUI.Instance.ShowHandAt(MonsterListMgr.Instance.GetMyList()[4].transform.position + new Vector3(0, 80, -1));
                MonsterListMgr.Instance.OnFrozenByTutorial();
                break;
	        case 7:
            DisLeadAndWait(1.5f);

	            break;
	        case 8:
                ShowLabel("下面，轮到你来试试身手喽!", firstT);
                waitTime = Time.time;
	            Invoke("StepAdd", 3);
	            break;

	        case 9:
                DisLabel();
                // Touches go back to ShootPoint, and TutorialCD(false) undoes ChangeList's call.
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
