/*
 * Plays a warning sound and shows a backdrop for three seconds each time "ShowBossReminder"
 * arrives; Start loads the sound and hides the backdrop.
 */
using UnityEngine;

public class BossReminder : MonoBehaviour
{
    public GameObject backObj;
	
	
	void Start ()
    {
        SoundMgr.Instance.LoadSound("warning");
        this.DisActive();

        Messenger.AddListener("ShowBossReminder", this.ShowBossReminder);
	}

    void OnDestroy()
    {
        Messenger.RemoveListener("ShowBossReminder", this.ShowBossReminder);
    }
	
    void ShowBossReminder()
    {
        SoundMgr.Instance.PlaySound("warning", false);
        backObj.SetActive(true);
        Invoke("DisActive", 3f);
    }

    void DisActive()
    {
        backObj.SetActive(false);
    }
}
