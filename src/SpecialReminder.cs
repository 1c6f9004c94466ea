/*
 * Plays two kinds of pop-up reminder on Messenger events. SpecialReminder slides in the girl, bank
 * and text, and ends after three seconds. MissionSetUp slides in one or two mission icons with the
 * bank and text, and ends after one and a half seconds. Either ending runs Done, which restores
 * the start positions, flies the mission icons to the InGameUI mission showers and then reports
 * the mission count. IsShowing stays true from the start of a reminder until Done.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class SpecialReminder : MonoBehaviour
{
    public GameObject girl;
    public GameObject bank;
    public GameObject text;

    public UISprite[] mSprs;

    public static bool IsShowing;

    /// <summary>
    /// World positions captured in Start so that Done can put the pieces back after the tweens move
    /// them.
    /// </summary>
    private Vector3 oriGirl;
    private Vector3 oriBank;
    private Vector3 oriText;

    /// <summary>
    /// Number of mission icons from the last MissionSetUp. Done and ShowGameMission read it, and it
    /// stays set across later plain reminders.
    /// </summary>
    private int count;


    void Start()
    {
        oriGirl = girl.transform.position;
        oriBank = bank.transform.position;
        oriText = text.transform.position;
        IsShowing = false;
        girl.transform.position = oriGirl;
        bank.transform.position = oriBank;
        text.transform.position = oriText;
        girl.SetActive(false);
        bank.SetActive(false);
        text.SetActive(false);
        Messenger<string>.AddListener("SpecialReminder", SetUp);
        Messenger<List<string>, string>.AddListener("MissionSetUp", MissionSetUp);
        Messenger.AddListener("SpecialReminderDone", Done);
    }

    void OnDestroy()
    {
        Messenger<string>.RemoveListener("SpecialReminder", SetUp);
        Messenger.RemoveListener("SpecialReminderDone", Done);
        Messenger<List<string>, string>.RemoveListener("MissionSetUp", MissionSetUp);
    }

    private void MissionSetUp(List<string> sprs, string message)
    {
        // The string "d" keeps the current text. Any error while setting the label is ignored.
        if (message != "d")
            try
            {
                text.GetComponent<UILabel>().text = message;
            }
            catch
            {

            }
        // An empty list shows nothing and schedules no Done.
        if (sprs.Count < 1)
        {
            return;
        }
        // One icon uses the centre sprite. Two icons use sprites 1 and 2, placed 30 above and
        // below the centre. Entries after the second are not shown, but count still includes them.
        if (sprs.Count <= 1)
        {
            mSprs[0].gameObject.SetActive(true);
            mSprs[1].gameObject.SetActive(false);
            mSprs[2].gameObject.SetActive(false);
            mSprs[0].spriteName = sprs[0];
            iTween.MoveTo(mSprs[0].gameObject, iTween.Hash(new object[]{
                "position",Vector3.zero,
                "islocal",true,
                "easetype",iTween.EaseType.linear,
                "time", 0.3f
                }));
        }
        else
        {
            mSprs[0].gameObject.SetActive(false);
            mSprs[1].gameObject.SetActive(true);
            mSprs[2].gameObject.SetActive(true);
            mSprs[1].spriteName = sprs[0];
            mSprs[2].spriteName = sprs[1];
            iTween.MoveTo(mSprs[1].gameObject, iTween.Hash(new object[]{
                "position",Vector3.up * 30,
                "islocal",true,
                "easetype",iTween.EaseType.linear,
                "time",0.3f
            }));
            iTween.MoveTo(mSprs[2].gameObject, iTween.Hash(new object[]{
                "position",Vector3.up * -30,
                "islocal",true,
                "easetype",iTween.EaseType.linear,
                "time",0.3f
            }));
        }
        count = sprs.Count;
        
        IsShowing = true;
        girl.SetActive(false);
        bank.SetActive(true);
        text.SetActive(true);
        iTween.MoveTo(bank, iTween.Hash(new object[]{
			"position",Vector3.zero,
            "islocal",true,
			"easetype",iTween.EaseType.linear,
			"time", 0.1f
		}));
        iTween.MoveTo(text, iTween.Hash(new object[]{
			"position",Vector3.zero,
            "islocal",true,
			"easetype",iTween.EaseType.easeInOutBounce,
			"time", 0.5f,
            "delay",0.2f
		}));

        // An earlier SpecialReminderDone message ends the reminder sooner, and Done then cancels
        // this pending call.
        Invoke("Done", 1.5f);
    }

    private void SetUp(string message)
    {
        if (message != "d")
            try
            {
                text.GetComponent<UILabel>().text = "    " + message;
            }
            catch
            {

            }

        IsShowing = true;
        girl.SetActive(true);
        bank.SetActive(true);
        text.SetActive(true);
        iTween.MoveTo(girl, iTween.Hash(new object[]{
			"position",Vector3.zero,
            "islocal",true,
			"easetype",iTween.EaseType.linear,
			"time",0.3f
		}));
        iTween.MoveTo(bank, iTween.Hash(new object[]{
			"position",Vector3.zero,
            "islocal",true,
			"easetype",iTween.EaseType.linear,
			"time", 0.1f
		}));
        iTween.MoveTo(text, iTween.Hash(new object[]{
			"position",Vector3.right * 20,
            "islocal",true,
			"easetype",iTween.EaseType.easeInOutBounce,
			"time", 0.5f,
            "delay",0.2f
		}));

        // Same three-second ending as the mission path's timer; an early SpecialReminderDone
        // message cuts it short.
        Invoke("Done", 3);
    }

    private void Done()
    {
        // Cancelling first stops a scheduled Done from running a second time after an early
        // SpecialReminderDone.
        CancelInvoke("Done");
        IsShowing = false;
        girl.transform.position = oriGirl;
        bank.transform.position = oriBank;
        text.transform.position = oriText;
        girl.SetActive(false);
        bank.SetActive(false);
        text.SetActive(false);
        try
        {
            // A count of 1 sends the centre icon to the first mission shower; any other count
            // sends icons 1 and 2 to showers 0 and 1. Because count persists, a plain reminder's
            // Done also moves the icons from the last mission set-up. Any error here, such as a
            // missing mission shower, skips ShowGameMission.
            if (count == 1)
            {
                iTween.MoveTo(mSprs[0].gameObject, iTween.Hash(new object[]{
			        "position",InGameUI.Instance.missionShowers[0].SprPos(),
			        "easetype",iTween.EaseType.linear,
			        "time", 0.6f
		        }));
            }
            else
            {
                iTween.MoveTo(mSprs[1].gameObject, iTween.Hash(new object[]{
			        "position",InGameUI.Instance.missionShowers[0].SprPos(),
			        "easetype",iTween.EaseType.linear,
			        "time", 0.6f
		        }));
                iTween.MoveTo(mSprs[2].gameObject, iTween.Hash(new object[]{
			        "position",InGameUI.Instance.missionShowers[1].SprPos(),
			        "easetype",iTween.EaseType.linear,
			        "time", 0.6f
		        }));
            }
            Debug.Log("time:" + Time.time);
            // The 0.6 s delay equals the icons' flight time, so the count updates as they arrive.
            Invoke("ShowGameMission", 0.6f);
        }
        catch
        {

        }
    }

    void ShowGameMission()
    {
        InGameUI.Instance.SetMissionNum(count);
    }
}
