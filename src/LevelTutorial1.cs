/*
 * First-level tutorial: a timed intro, three guided shots that fire only when aimed near lit
 * monsters, then a closing message that hands control back to the shooter. Start runs step 0 at
 * once and schedules ChangeList, which seeds the tutorial ball sequence and the shooter's current
 * and next kinds. After that, StepAdd timers and accepted finger-up taps raise step, and StepCheck
 * sets up the label, dimming, hand and freeze for each new value.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 * 第一关引导1
 */

public class LevelTutorial1 : LevelTutorial {
	// Use this for initialization
	void Start ()
	{
		base.Start();
		step = 0;
		InGameUI.Instance.HideCannonSkill(true);
		// ChangeList runs about 0.01 s later, while StepCheck(0) below starts the 6 s intro wait
		// immediately.
		Invoke ( "ChangeList", 0.01f  );
		StepCheck();
	}

	void ChangeList()
	{
        InGameUI.Instance.TutorialCD(true);

        List<int> list = new List<int>();
		 list.Add(1) ;
				 list.Add(1) ;
				 list.Add(2) ;
				 list.Add(2) ;
				 list.Add(2) ;
				 list.Add(1) ;
				 list.Add(1) ;
				 list.Add(2) ;
				 list.Add(1) ;
				 list.Add(1) ;
				 list.Add(1) ;
				 list.Add(1) ;
				 list.Add(2) ;
				 list.Add(2) ;
				 list.Add(1) ;
				 list.Add(2) ;
				 list.Add(2) ;
				 list.Add(2) ;
				 list.Add(2) ;
				 list.Add(1) ;
				 list.Add(1) ;
				 list.Add(1) ;
				 list.Add(1) ;
				 list.Add(2) ;
				 list.Add(2) ;
				 list.Add(0) ;

		// Reversed, so the last entry added comes first in the list passed to
		// SetRemoveListForTutorial.
		list.Reverse();
		MonsterListMgr.Instance.SetRemoveListForTutorial(list);

		ShootPoint.Instance.SetNowKind(1);
		ShootPoint.Instance.SetNextKind(2);
	}

	void OnFingerUp(FingerEvent e)
	{
		// Taps during the step-0 wait are ignored.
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
		// Snapshot of step, so StepCheck runs only when this tap changed it. In steps 3, 5 and 7
		// taps do nothing while DisLeadAndWait's timer runs.
		int n_step = step;

		switch (step)
		{
		case 1:
			step++;
			break;
		case 2:
			// Fires only when aimed within 10 degrees of monster 0's aim point; otherwise the
			// press is cancelled and the player stays on step 2.
			CheckPos(e);
			break;
		case 3:
			
			break;
		case 4:
			CheckPos(e,1);
			break;
		case 5:
			break;
		case 6:
			CheckPos(e,4);
			break ;
		// A tap during the closing message moves to step 9 without waiting for the 2 s timer.
		case 8:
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
        // Flow: 0 waits, 1 greets and freezes, 2, 4 and 6 each guide a shot, 3, 5 and 7 clear the
        // guidance and wait, 8 shows the closing line, and 9 ends.
        switch (step)
        {
            case 0:
                Invoke("StepAdd", 6.0f);
                break;
            case 1:
                ShowLabel("欢迎来到星星祖玛,让我来引导您进行游戏吧!", firstT);
                MonsterListMgr.Instance.OnFrozenByTutorial();
                break;

            case 2:
                ShowLabel("点击屏幕发射小球到这里，试试效果吧!", firstT);

                foreach (Monster item in MonsterListMgr.Instance.GetMyList())
                {
                    item.Dark(true);
                }
                // Only the target pair stays lit. The hand sits 80 units above monster 0, at z -1.
                MonsterListMgr.Instance.GetMyList()[0].Dark(false);
                MonsterListMgr.Instance.GetMyList()[1].Dark(false);

                InGameUI.Instance.ShowHandAt(MonsterListMgr.Instance.GetMyList()[0].transform.position + new Vector3(0, 80, -1));


                ShootPoint.Instance.SetNowKind(1);
		        ShootPoint.Instance.SetNextKind(2);
                break;

            case 3:
                ShootPoint.Instance.SetNextKind(1);

                // Sets the next kind, then DisLeadAndWait moves to step 4 after 1.5 s.
                DisLeadAndWait(1.5f);
                break;

            case 4:
                ShowLabel("再试一次，消除更多同色小球！!", firstT);
                
                foreach (Monster item in MonsterListMgr.Instance.GetMyList())
                {
                    item.Dark(true);
                }
                MonsterListMgr.Instance.GetMyList()[0].Dark(false);
                MonsterListMgr.Instance.GetMyList()[1].Dark(false);
                MonsterListMgr.Instance.GetMyList()[2].Dark(false);

                InGameUI.Instance.ShowHandAt(MonsterListMgr.Instance.GetMyList()[0].transform.position + new Vector3(0, 80, -1));

                MonsterListMgr.Instance.OnFrozenByTutorial();

                break;

            case 5:

                ShootPoint.Instance.SetNextKind(1);

                DisLeadAndWait(1.5f) ;
                break;
            case 6:
                ShowLabel("观察小球的排列,在合适的位置发射小球~", firstT);
               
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
                ShowLabel("干得漂亮,请尝试消除剩下的小球吧！", firstT);
                Invoke("StepAdd", 2);
                break;
            case 9:
                DisLabel();
                // Touches go back to ShootPoint's detectors, and TutorialCD(false) undoes
                // ChangeList's TutorialCD(true).
                TakeShootPoint(false);
            InGameUI.Instance.TutorialCD(false);
                break;
        }
	}
}
