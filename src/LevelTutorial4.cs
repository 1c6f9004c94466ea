/*
 * Fourth-level tutorial: the boss is kept from firing while one shot aimed at a lit pair is
 * guided. A short message follows before play resumes. Step 4 jumps straight to 8, so steps 5 to 7
 * are never staged. The last step unfreezes monsters, lets the boss fire again and returns touches
 * to the shooter.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 * 第4关引导
 */

public class LevelTutorial4 : LevelTutorial {
    /// <summary>
    /// Time.time when step 8 began; a tap then advances only more than 1 s later.
    /// </summary>
    private float waitTime;
	// Use this for initialization
	void Start ()
	{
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

		 list.Add(1) ;
		 list.Add(1) ;
		 list.Add(1) ;
		 list.Add(1) ;
		 list.Add(2) ;
		 list.Add(2) ;
		 list.Add(3) ;
		 list.Add(3) ;
		 list.Add(2) ;
		 list.Add(2) ;
		 list.Add(1) ;
		 list.Add(1) ;
		 list.Add(2) ;
		 list.Add(2) ;
		 list.Add(3) ;
		 list.Add(3) ;
		 list.Add(2) ;
		 list.Add(2) ;
		 list.Add(1) ;
		 list.Add(1) ;
		 list.Add(2) ;
		 list.Add(2) ;
		 list.Add(3) ;

		 list.Add(3) ;
		 
		 list.Add(0) ;

		// Reversed, so the last entry added is first in MonsterListMgr's tutorial list.
		list.Reverse();
		MonsterListMgr.Instance.SetRemoveListForTutorial(list);
		
		ShootPoint.Instance.SetNowKind(1);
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
			// Aims at monster 5; StepCheck lights monsters 5 and 6 and places the hand on 5.
			CheckPos(e,5);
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
                // Boss firing stays off until step 9 turns it back on.
                BossMgr.Instance.SetCanFire(false);
	            Invoke("StepAdd", 5.0f);
	            break;
	        case 1:
                ShowLabel("小怪物来捣乱了,让我们一起消灭它吧!", secondT);

	            MonsterListMgr.Instance.OnFrozenByTutorial();

	            break;

	        case 2:
                ShowLabel("尝试引爆炸弹球来攻击小怪物吧！", secondT);
	           

                foreach (Monster item in MonsterListMgr.Instance.GetMyList())
                {
                    item.Dark(true);
                }
			
                MonsterListMgr.Instance.GetMyList()[5].Dark(false);
                MonsterListMgr.Instance.GetMyList()[6].Dark(false);

                InGameUI.Instance.ShowHandAt(MonsterListMgr.Instance.GetMyList()[5].transform.position + new Vector3(0, 80, -1));
			
	            break;

	        case 3:
            // Clears the guidance, unfreezes after 0.5 s and moves to step 4 after 1.5 s.
            DisLeadAndWait(1.5f);
                break;
	        case 4:
                ShowLabel("连续炸晕小怪物就可以获得胜利了！", secondT);

                MonsterListMgr.Instance.OnFrozenByTutorial();
                // Jumps from 4 to 8 within this call, so step 8's 3 s timer starts while this
                // label is still shown.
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

                // Step 4 froze the monsters and no DisLeadAndWait follows it, so they are unfrozen
                // here.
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
