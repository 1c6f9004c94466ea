/*
 * Sixth-level tutorial: one guided shot at a lit pair of monsters, then a closing message and a
 * return to normal play. It runs the same step flow as level four: a timed intro, the shot in step
 * 2, a wait in step 3, and a jump from 4 to 8. Step 9 unfreezes monsters, enables boss firing and
 * hands touches back to ShootPoint.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 * 第6关引导
 */

public class LevelTutorial6 : LevelTutorial {
    /// <summary>
    /// Time.time when step 8 began; taps then count only more than 1 s later.
    /// </summary>
    private float waitTime;
	// Use this for initialization
	void Start ()
	{
		base.Start();
		step = 0;
		
		// ChangeList is deferred about 0.01 s, while StepCheck(0) starts the 5 s wait at once.
		Invoke ( "ChangeList", 0.01f  );
		StepCheck();
	}

	void ChangeList()
	{
        InGameUI.Instance.TutorialCD(true);

        List<int> list = new List<int>();
		 list.Add(1) ;
		 list.Add(1) ;
		 list.Add(16) ;
		 list.Add(16) ;
		 list.Add(1) ;
		 list.Add(1) ;

		 list.Add(2) ;
		 list.Add(2) ;
		 list.Add(2) ;
		 list.Add(2) ; 
		 list.Add(1) ;
		 list.Add(1) ;
		 list.Add(16) ;
		 list.Add(2) ;
		 list.Add(2) ;
		 list.Add(16) ;
		 list.Add(2) ;
		 list.Add(2) ;

		 list.Add(1) ;
		 list.Add(1) ;
		 list.Add(1) ;
		 list.Add(2) ;
		 list.Add(2) ;
		 list.Add(16) ;
		 list.Add(16) ;
		 list.Add(1) ;
		 list.Add(1) ;
		 list.Add(2) ;
		 list.Add(2) ;
		 list.Add(1) ;  
		 list.Add(1) ; 
		 list.Add(0) ;

		// Reversed, so the last entry added comes first in MonsterListMgr's tutorial list.
		list.Reverse();
		MonsterListMgr.Instance.SetRemoveListForTutorial(list);
		
		ShootPoint.Instance.SetNowKind(2);
		ShootPoint.Instance.SetNextKind(1);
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
			// Aims at monster 7; StepCheck lights monsters 7 and 8 and puts the hand on 7.
			CheckPos(e,7);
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
                ShowLabel("小怪兽们又出来捣乱拉，把他们都赶跑吧！", firstT);

	            MonsterListMgr.Instance.OnFrozenByTutorial();

	            break;

	        case 2:
                ShowLabel("我们无法直接发射小怪兽，只能让他们自己相撞消除！", firstT);
	           

                foreach (Monster item in MonsterListMgr.Instance.GetMyList())
                {
                    item.Dark(true);
                }
			
                MonsterListMgr.Instance.GetMyList()[7].Dark(false);
                MonsterListMgr.Instance.GetMyList()[8].Dark(false);

                InGameUI.Instance.ShowHandAt(MonsterListMgr.Instance.GetMyList()[7].transform.position + new Vector3(0, 80, -1));
			
	            break;

	        case 3:
            // Clears the guidance and reaches step 4 after 1.5 s.
            DisLeadAndWait(1.5f);
                break;
	        case 4:
                ShowLabel("干得漂亮！消灭剩下的小怪物把!", firstT);

                MonsterListMgr.Instance.OnFrozenByTutorial();

                // Jumps from 4 to 8 within this call, so cases 5 to 7 never run.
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

                // Step 4 left the monsters frozen with no DisLeadAndWait after it, so they are
                // unfrozen here.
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
