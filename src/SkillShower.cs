/*
 * Shows one skill's charge as three star fills. Once a full charge is reached, it also shows a
 * light and a one-time tutorial. The static isSkillTutorial flag set here stops TalkingPanel from
 * closing the tutorial hint. OnTutorialUse clears the flag and unfreezes the monsters.
 */
using UnityEngine;

public class SkillShower : MonoBehaviour {

    public UISprite[] stars;
    public GameObject lightObj;

    public UISprite skillSpr;

    public GameObject hand;
    public static bool isSkillTutorial;

	void Start () {
        isSkillTutorial = false;
        lightObj.SetActive(false);
        hand.SetActive(false);
	}

    public void SetSkill(Skill _skill)
    {
        skillSpr.spriteName = _skill.ToString();
        // The sprite is named after the enum value, except for REPLACEBALL.
        if (_skill == Skill.REPLACEBALL)
        {
            skillSpr.spriteName = "COLORCHANGE";
        }
    }

    public void OnTutorialUse()
    {
        if (hand.activeSelf)
        {
            MonsterListMgr.Instance.DisFrozen();
            hand.SetActive(false);
            isSkillTutorial = false;
        }
    }

	/// <summary>
	/// prog runs from 0 to 3, one star per unit. For example, 1.4 fills star 0 fully, star 1 to 0.4
	/// and star 2 not at all.
	/// </summary>
	public void SetShow(float prog)
    {
        if (prog <= 1)
        {
            stars[0].fillAmount = prog;
            stars[1].fillAmount = 0;
            stars[2].fillAmount = 0;
        }
        else if (prog <= 2)
        {
            stars[0].fillAmount = 1;
            stars[1].fillAmount = prog - 1;
            stars[2].fillAmount = 0;
        }
        else
        {
            stars[0].fillAmount = 1;
            stars[1].fillAmount = 1;
            stars[2].fillAmount = prog - 2;
        }

        if (prog >= 1)
        {
            if (!lightObj.activeSelf)
            {
                lightObj.SetActive(true);
            }
            // Shown once per player name, remembered in PlayerPrefs, and only in endless levels
            // outside the RINGRUN state.
            if (!PlayerPrefs.HasKey(Player.Instance.Name + "SkillTutorial")
                && GameStateController.Instance.GetGameState() != GameState.RINGRUN
                && LevelMgr.Instance.IsEndlessLevel())
            {
                SkillShower.isSkillTutorial = true;
                hand.SetActive(true);
                InGameUI.Instance.ShowTalkAt(Vector3.up * Screen.height * 0.25f, "每个角色都有一个专属技能哦!能量积满后就可以使用了呢!", true);
                PlayerPrefs.SetString(Player.Instance.Name + "SkillTutorial", "1");
            }
        }
        else if (lightObj.activeSelf)
        {
            lightObj.SetActive(false);
        }
    }

    private void SetLightShow(bool isShow)
    {
        lightObj.SetActive(isShow);
    }
	
}
