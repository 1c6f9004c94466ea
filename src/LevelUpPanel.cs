/*
 * Fills the level-up reward panel with a diamond or gold line, a health line and a score-bonus
 * percentage, then refreshes the level number display.
 */
using UnityEngine;

public class LevelUpPanel : MonoBehaviour
{

    public UILabel rewardText1;
    public UILabel rewardText2;
    public UISprite rewardSpr1;
    public UISprite rewardSpr2;
    public UILabel addScoreText;

    public LevelNumberController lnc;

    void Start()
    {
       
    }

    /// <summary>
    /// If both diamonds and gold are positive, the first line gets two " X n" parts and the gold
    /// sprite, since gold is handled second. addScore shows one decimal, so 12.34 becomes "12.3%".
    /// </summary>
    public void SetUp(int numDimand, int numGold, int numHealth, float addScore)
    {
        rewardText1.text = string.Empty;
        rewardText2.text = string.Empty;
        addScoreText.text = string.Empty;
        if (numDimand > 0)
        {
            rewardSpr1.spriteName = "zuanshi";
            rewardText1.text += " X " + numDimand;
        }
        if(numGold > 0)
        {
            rewardSpr1.spriteName = "gold";
            rewardText1.text += " X " + numGold;
        }
        if(numHealth > 0)
        {
            rewardText2.text += " X " + numHealth;
        }
        addScoreText.text = "分数加成: "+addScore.ToString("F1")+"%";
        lnc.Refresh();
    }
}
