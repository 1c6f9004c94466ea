/*
 * Second-level tutorial that teaches switching the shooter's ball by tapping the cannon, then
 * aiming. A tap counts in steps 1 and 4 only if it lands on the object named "cannon". Steps 2 and
 * 6 pass through CheckPos. StepCheck stages each step with a label, the hand and freezing. Step 5
 * moves on at once, and the closing message in step 8 ends after 3 s or on a tap.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 * 第2关引导
 */

public class LevelTutorial2 : LevelTutorial {
	// Use this for initialization
	void Start ()
	{
		base.Start();
		step = 0;
        InGameUI.Instance.HideCannonSkill(true);
		// ChangeList is deferred about 0.01 s; StepCheck(0) starts the 5 s intro wait right away.
		Invoke ( "ChangeList", 0.01f  );
		StepCheck();
	}

	void ChangeList()
	{
        InGameUI.Instance.TutorialCD(true);

        List<int> list = new List<int>();
		 list.Add(2) ;
				 list.Add(2) ;
				 list.Add(2) ;
				 list.Add(1) ;
				 list.Add(2) ;
				 list.Add(1) ;
				 list.Add(2) ;
				 list.Add(2) ;
				 list.Add(2) ;
				 list.Add(2) ;
				 list.Add(1) ;
				 list.Add(1) ;
				 list.Add(2) ;
				 list.Add(2) ;
				 list.Add(2) ;
				 list.Add(1) ;
				 list.Add(1) ;
				 list.Add(2) ;
				 list.Add(2) ;
				 list.Add(1) ;
				 list.Add(1) ;
				 list.Add(2) ;
				 list.Add(2) ;
				 list.Add(1) ;
				 list.Add(0) ;

		// Reversed, so the last entry added leads the list handed to MonsterListMgr.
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
		// Snapshot of step, used below to decide whether StepCheck must run.
		int n_step = step;

		switch (step)
		{
		case 1:
		// Only a tap whose selection is named "cannon" counts. It calls OnChangeMonster and
		// advances; any other tap, or a null selection, is ignored.
		if (e.Selection != null && e.Selection.name == "cannon")
			{
				ShootPoint.Instance.OnChangeMonster();
				step++;
			}
			break;
		case 2:
			// Fires only within 10 degrees of monster 0's aim point; a miss cancels the press and
			// keeps step 2.
			CheckPos(e);
			break;
		case 3:
			
			break;
		case 4:
			if (e.Selection != null && e.Selection.name == "cannon")
			{
				ShootPoint.Instance.OnChangeMonster();
				step++;
			}
			break;
		case 5:
			break;
		case 6:
			// Same aim check against monster 4, which StepCheck lights with monster 5.
			CheckPos(e,4);
			break ;
		case 8:
			// A tap during the closing message skips the rest of the 3 s wait.
			step++;
			break;
		}

		if (n_step!=step)
		{
			StepCheck();
		}
	}

	protected override void StepCheck()
	{
	    // Flow: 0 waits, 1 and 4 point at the shooter, 2 and 6 guide a shot, 3 and 7 clear and
	    // wait, 5 passes straight through, 8 shows the closing line, and 9 ends.
	    switch (step)
	    {
	        case 0:
	            Invoke("StepAdd", 5.0f);
	            break;
	        case 1:
                ShowLabel("点击角色的中心，可以切换小球哦~", secondT);
                // Hand placed 80 units above the shooter, where the cannon tap is expected.
                InGameUI.Instance.ShowHandAt(ShootPoint.Instance.transform.position + new Vector3(0, 80, -1));
               

                MonsterListMgr.Instance.OnFrozenByTutorial();

	            break;

	        case 2:
                ShowLabel("消除前面的黄色小球把！", secondT);
	           

                foreach (Monster item in MonsterListMgr.Instance.GetMyList())
                {
                    item.Dark(true);
                }

                MonsterListMgr.Instance.GetMyList()[0].Dark(false);
                MonsterListMgr.Instance.GetMyList()[1].Dark(false);

                InGameUI.Instance.ShowHandAt(MonsterListMgr.Instance.GetMyList()[0].transform.position + new Vector3(0, 80, -1));
			
	            break;

	        case 3:
                // Sets the next kind, then DisLeadAndWait advances to step 4 after 1.5 s.
                ShootPoint.Instance.SetNextKind(2);
            DisLeadAndWait(1.5f);
                break;
            case 4:
                ShowLabel("再试一次，切换小球的颜色！", secondT);
	            
                InGameUI.Instance.ShowHandAt(ShootPoint.Instance.transform.position + new Vector3(0, 80, -1));
                MonsterListMgr.Instance.OnFrozenByTutorial();
	            break;
	        case 5:
	            // No wait or prompt here: StepAdd raises step to 6 and stages it within this call.
	            StepAdd();
	            break;
            case 6:
                ShowLabel("尝试在更合适的位置发射小球把！", secondT);
	           

                foreach (Monster item in MonsterListMgr.Instance.GetMyList())
                {
                    item.Dark(true);
                }
                MonsterListMgr.Instance.GetMyList()[4].Dark(false);
                MonsterListMgr.Instance.GetMyList()[5].Dark(false);
                InGameUI.Instance.ShowHandAt(MonsterListMgr.Instance.GetMyList()[4].transform.position + new Vector3(0, 80, -1));
                MonsterListMgr.Instance.OnFrozenByTutorial();
                break;
            case 7:
            DisLeadAndWait(1.5f);

	            break;
	        case 8:
                ShowLabel("熟练运用切换技巧，消除更多小球吧！", secondT);
                
	            Invoke("StepAdd", 3);
	            break;

	        case 9:
                DisLabel();
                // Touches return to ShootPoint's detectors, and TutorialCD(false) closes what
                // ChangeList opened.
                TakeShootPoint(false);
            InGameUI.Instance.TutorialCD(false);
	            break;
	    }
	}

    /// <summary>
    /// Raises step and re-runs StepCheck; also called directly by case 5.
    /// </summary>
    void StepAdd()
    {
        step++;
        StepCheck();
    }
}
