/*
 * Runs the end-of-game banners. On game over, endless levels get a time-bonus sprite and other
 * levels a lose sprite. Each banner slides in from an anchor, holds, then leaves, and each stage
 * is started by the previous tween's oncomplete callback on this GameObject. Every tween ignores
 * time scale, so it still runs when the time scale is zero. Three messages drive it, and OnDestroy
 * removes them.
 */
using UnityEngine;

public class GameOverReminder : MonoBehaviour
{
    public GameObject eOver;
    public GameObject cOver;
    public Transform leftPos;
    public Transform rightPos;
    public Transform upPos;
    public UISprite winLoseSpr;
    public UISprite timeBonusSpr;
    public GameObject obj;
    private bool relife = true;

    void Start()
    {
        SoundMgr.Instance.LoadSound("gameover");
        // The panel and both banners stay hidden until a message arrives.
        obj.SetActive(false);
        timeBonusSpr.gameObject.SetActive(false);
        winLoseSpr.gameObject.SetActive(false);
        Messenger<bool>.AddListener("ShowOverReminder", this.ShowOverReminder);
        Messenger<string>.AddListener("ShowTimeBonus", this.ShowTimeBonus);
        Messenger<bool>.AddListener("ShowWinLose", this.ShowWinLose);
    }

    void OnDestroy()
    {
        Messenger<bool>.RemoveListener("ShowOverReminder", this.ShowOverReminder);
        Messenger<string>.RemoveListener("ShowTimeBonus", this.ShowTimeBonus);
        Messenger<bool>.RemoveListener("ShowWinLose", this.ShowWinLose);
    }
    

    void DisActive()
    {
        obj.SetActive(false);
    }


    void ShowOverReminder(bool _relife)
    {
        relife = _relife;
        SoundMgr.Instance.PlaySound("gameover", false);
        if (LevelMgr.Instance.IsEndlessLevel())
        {
            
            // Endless levels show the time-bonus banner with sprite "4" instead of a win/lose
            // result.
            ShowTimeBonus("4");
        }
        else
        {
            ShowWinLose(false);
        }

        iTween.MoveFrom(leftPos.gameObject, iTween.Hash("position", leftPos.position, "time", 2.3f, "ignoretimescale",true));
    }

    void ShowTimeBonus(string spr)
    {
        timeBonusSpr.gameObject.SetActive(true);
        timeBonusSpr.spriteName = spr;
        // It is centred first, so MoveFrom slides it from the left anchor into the centre.
        timeBonusSpr.transform.localPosition = Vector3.zero;
        iTween.MoveFrom(timeBonusSpr.gameObject, iTween.Hash("position", leftPos.position, "easetype", iTween.EaseType.easeInOutBounce, "time", 0.5f, "ignoretimescale", true, "oncomplete", "TimeBonusDisplay", "oncompletetarget", gameObject));
    }

    void TimeBonusDisplay()
    {
        timeBonusSpr.transform.localPosition = Vector3.zero;
        // Moving to its own position for one second works as a hold; the sprite stays still until
        // oncomplete calls MoveToRight.
        iTween.MoveTo(timeBonusSpr.gameObject, iTween.Hash("position", timeBonusSpr.transform.position, "easetype", iTween.EaseType.linear, "time", 1f, "ignoretimescale",true, "oncomplete", "MoveToRight", "oncompletetarget", gameObject));
    }

    void MoveToRight()
    {
        iTween.MoveTo(timeBonusSpr.gameObject, iTween.Hash("position", rightPos.position, "easetype", iTween.EaseType.linear, "time", 0.3f, "ignoretimescale", true)); 
    }


    void ShowWinLose(bool win)
    {
        winLoseSpr.gameObject.SetActive(true); 
        // The sprite name depends only on the result flag.
        if (win)
        {
            winLoseSpr.spriteName = "1";
        }else
        {
            winLoseSpr.spriteName = "3";
        }
        winLoseSpr.transform.localPosition = Vector3.zero;
        iTween.MoveFrom(winLoseSpr.gameObject, iTween.Hash("position", upPos.position, "easetype", iTween.EaseType.easeInOutBounce, "time", 0.5f, "ignoretimescale", true, "oncomplete", "WinLoseDisplay", "oncompletetarget", gameObject));
    }

    void WinLoseDisplay()
    {
        winLoseSpr.transform.localPosition = Vector3.zero;
        // The same hold trick lasts 1.2 s, then WinLoseBack sends the sprite back up to upPos over
        // 0.6 s.
        iTween.MoveTo(winLoseSpr.gameObject, iTween.Hash("position", winLoseSpr.transform.position, "easetype", iTween.EaseType.linear, "time", 1.2f,"ignoretimescale", true, "oncomplete", "WinLoseBack", "oncompletetarget", gameObject));
    }

    void WinLoseBack()
    {
        iTween.MoveTo(winLoseSpr.gameObject, iTween.Hash("position", upPos.position, "easetype", iTween.EaseType.linear, "time", 0.6f, "ignoretimescale", true));
    }
}
