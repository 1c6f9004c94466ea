/*
 * Shows tutorial speech bubbles and pictures that freeze monster movement until a FingerMessage
 * dismisses them. IsShowing marks that one is open.
 */
using UnityEngine;

public class TalkingPanel : MonoBehaviour
{
    public GameObject talkObj;
    public UILabel talkText;
    public UILabel picText;

    public UISprite sprs;

    public static bool IsShowing = false;

    void Start()
    {
        talkObj.SetActive(false);
        sprs.gameObject.SetActive(false);
        Messenger.AddListener("FingerMessage", OnFingerUp);
    }

    void OnDestroy()
    {
        Messenger.RemoveListener("FingerMessage", OnFingerUp);
    }

    public void ShowTalkAt(Vector3 _pos, string _text, bool isLocal)
    {
        MonsterListMgr.Instance.OnFrozenByTutorial();
        talkObj.SetActive(true);
        IsShowing = true;
        // isLocal decides whether _pos is a panel-local or a world position.
        if (isLocal)
        {
            talkObj.transform.localPosition = _pos;
        }
        else
        {
            talkObj.transform.position = _pos;
        }
        talkText.text = _text;
    }

    public void ShowPicWithText(int _picIndex, string _text)
    {
        sprs.gameObject.SetActive(true);
        MonsterListMgr.Instance.OnFrozenByTutorial();
        IsShowing = true;
        picText.text = _text;
    }

    private void OnFingerUp()
    {
        // While the skill tutorial runs, taps do not close it; SkillShower.OnTutorialUse has to
        // end it first.
        if (SkillShower.isSkillTutorial)
        {
            return;
        }
        IsShowing = false;
        MonsterListMgr.Instance.DisFrozen();
        sprs.gameObject.SetActive(false);
        talkObj.SetActive(false);
		// Besides being hidden, the bubble is moved 10000 units up and its text is cleared.
		talkObj.transform.localPosition = Vector3.up * 10000;
        talkText.text = string.Empty;
    }
}
