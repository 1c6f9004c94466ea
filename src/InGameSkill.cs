/*
 * Drives one in-game skill button. SetUp looks up the goods' item to find its skill and the
 * player's stock. A positive stock shows the count; zero or less shows the price with a pulsing
 * scale. Pressing passes the skill, goods, cooldown, count label and this component to
 * InGameUI.Instance.UseSkill. RefreshTween restarts the pulse after ten seconds, and ButtonAnim
 * plays a punch-scale.
 */
using UnityEngine;

public class InGameSkill : MonoBehaviour
{
    public GameObject buttonObj;
    public GameObject priceObj;
    public UILabel priceLabel;
    public UILabel numberLabel;
    public UISprite BgSprite;

    private Goods _goods;
    [HideInInspector]
    public Skill _skill;
    public SkillCd skillCd;
    public TweenScale tweenScale1;
    public TweenScale tweenScale2;


    private int skillNumber;

    public void SetUp(Goods goods, string ImgStr, bool show = false)
    {
        if (show)
        {
            _goods = goods;
            // Null goods with show true leaves the labels and skill unchanged.
            if (_goods != null)
            {
                priceLabel.text = goods.Price.ToString();
                Item item = ResourcesMgr.Instance.GetItem(_goods.ItemId);
                _skill = (Skill)item.SkillId;
                skillNumber = Player.Instance.GetGameSkillNum(_skill);
                numberLabel.text = skillNumber.ToString();
                if (skillNumber <= 0)
                {
                    TweenScalePlay(true);
                }
                else
                {
                    TweenScalePlay(false);
                }
                BgSprite.spriteName = ImgStr;

            }
        }
        else
        {
            // Only the button is hidden here; no other field changes.
            buttonObj.SetActive(show);
        }
    }


    void TweenScalePlay(bool play)
    {
        if (play)
        {
            tweenScale1.enabled = true;
            tweenScale2.enabled = true;
            tweenScale1.Play();
            tweenScale2.Play();
            priceObj.SetActive(true);
            numberLabel.gameObject.SetActive(false);
        }
        else
        {
            tweenScale1.enabled = false;
            tweenScale2.enabled = false;
            // Disabling the tweens can stop them mid-scale, so the scale is reset to one by hand.
            tweenScale1.transform.localScale = Vector3.one;
            tweenScale2.transform.localScale = Vector3.one;
            priceObj.SetActive(false);
            numberLabel.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 刷新TweenScale动画
    /// </summary>
    public void RefreshTween()
    {
        // Each call schedules its own delayed pulse, so repeated calls stack.
        Invoke("TweenScalePlayDelay", 10f);
    }

    void TweenScalePlayDelay()
    {
        TweenScalePlay(true);
    }

    /// <summary>
    /// 点击按钮后的逻辑
    /// </summary>
    public void UseSkill()
    {
        if (_goods != null)
        {
            InGameUI.Instance.UseSkill(_skill, _goods, this.skillCd, this.numberLabel, this);
        }
    }


    public void ButtonAnim()
    {
        // Stops any earlier punch under this object's name and resets the scale, so repeated taps
        // don't compound; the new punch starts 0.01 s later.
        iTween.StopByName(gameObject, gameObject.name);
        gameObject.transform.localScale = Vector3.one;
        Invoke("ButtonAnim1", 0.01f);
    }
    void ButtonAnim1()
    {
        iTween.PunchScale(gameObject, iTween.Hash("amount", new Vector3(0.5f, 0.5f, 0.1f), "time", 1.5f, "name", gameObject.name));
    }
}
