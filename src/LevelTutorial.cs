/*
 * Base class for the per-level tutorials, driven by a step counter. Start finds the talking panel
 * and anchor points by name. Each subclass's StepCheck then stages one step at a time.
 * TakeShootPoint decides whether touches reach this object or ShootPoint. CheckPos lets through
 * only well-aimed shots, and DisLeadAndWait clears the guidance and later moves step on.
 */
using UnityEngine;

/*
 * 游戏过程中新手引导基类（7关平铺开发的类）
 */

public class LevelTutorial : MonoBehaviour {
	

	
	public bool takeShootPoint = false;
	
	// 界面显示对象
	protected GameObject inGameHand;
	protected GameObject uiHand;
	protected GameObject panelObj;
	protected UILabel	 talkingLabel;
	protected Transform  firstT;
	protected Transform  secondT;


    /// <summary>
    /// Current tutorial stage, shared by StepCheck and the subclasses' CheckAdd. CheckAdd compares
    /// it before and after a tap to tell whether StepCheck must run again.
    /// </summary>
    protected int step;
	// Use this for initialization
	protected void Start ()
	{
		TakeShootPoint( takeShootPoint );
		
        inGameHand = InGameUI.Instance.inGameHand.gameObject;
		uiHand = GameObject.Find("uiHand");
		// GameObject.Find only returns active objects, so "Talking" must be active when Start
		// runs. DisLabel at the end of Start then hides it.
		panelObj = GameObject.Find("Talking");
		talkingLabel = panelObj.GetComponentInChildren<UILabel>();
		firstT = GameObject.Find("firstPlace").transform;
		secondT = GameObject.Find("secondPlace").transform;

		inGameHand.SetActive(false);
		
		DisLabel();
	}
	
	protected void ShowLabel( string text, Transform trans)
    {
		panelObj.SetActive(true);
		panelObj.transform.position = trans.transform.position;
		talkingLabel.text = text;
	}
	
	protected void DisLabel()
    {
		panelObj.SetActive(false);
	}
	
	protected void TakeShootPoint( bool isTake )
    {

		GameObject goShootPoint = GameObject.Find("ShootPoint");
		// true disables ShootPoint's finger detectors and enables this object's own, so touches go
		// through the tutorial handlers; false reverses the swap.
		goShootPoint.GetComponent<FingerUpDetector>().enabled = ! isTake;
		goShootPoint.GetComponent<FingerDownDetector>().enabled = ! isTake;
		
		gameObject.GetComponent<FingerUpDetector>().enabled = isTake;
		gameObject.GetComponent<FingerDownDetector>().enabled = isTake;
	}
	
	protected void CheckPos(FingerEvent e, int ballIndex = 0 )//  发射球过程检测
    {
		// Touch offset from the screen centre, before the world scaling below. For example, on a
		// 1280x720 screen a touch at (940, 460) becomes (300, 100).
		Vector3 realPoint = e.Position - new Vector2(Screen.width / 2f, Screen.height / 2f);
		Vector3 end;

		// Aim point is the path position 10 step units behind monster ballIndex, with z cleared.
		end = LevelMgr.Instance.GetPosByStep(MonsterListMgr.Instance.GetMyList()[ballIndex].GetStep() - 10f, 0);
		end.z = 0;

		// 屏幕坐标到世界坐标转换
		float ratio = BackgroundHeightAdaption.CameraHeight * 2 / Screen.height;
		realPoint = realPoint * ratio;
		Vector3 v1 = realPoint -  ShootPoint.Instance.transform.position ;
		Vector3 v2 = (end - ShootPoint.Instance.transform.position); 
		
		v1.Normalize();
		v2.Normalize();
		
		// 条件触发
		if(Mathf.Abs(Vector3.Angle(v1, v2))<10)
		{
			// Within 10 degrees, step is raised before the shot is fired, so the caller sees the
			// change and runs StepCheck. Otherwise step stays put and the press is only cancelled.
			step++;

			ShootPoint.Instance.CancelButtonPress();
			ShootPoint.Instance.OnFingerUp(e);
		}
        else          //角度不够时不执行发射函数
        {
            ShootPoint.Instance.CancelButtonPress();
                     
        }
	}
	
	protected void DisLeadAndWait(float time)
    {
		DisLabel();
        InGameUI.Instance.DisHand();

        foreach (Monster item in MonsterListMgr.Instance.GetMyList())
        {
            item.Dark(false);
        }
        
		// Monsters unfreeze after 0.5 s. StepAdd raises step and re-runs StepCheck after time
		// seconds.
		Invoke ( "DisFrozen", 0.5f );
        Invoke("StepAdd", time);
	}

    void DisFrozen()
    {
        MonsterListMgr.Instance.DisFrozen();
    }

    void StepAdd()
    {
        step++;
        StepCheck();
    }

    /// <summary>
    /// Empty here; each subclass overrides it with a switch on step.
    /// </summary>
    protected virtual void StepCheck()
    { 
    }
}
