/*
 * Writes the score, gold and experience arguments into their labels; SetUp writes none of the
 * other label and slider fields.
 */
using UnityEngine;

public class DetailPanel : MonoBehaviour
{
    public UILabel scoreText;
    public UILabel rankText;
    public UILabel maxScoreText;

    public UILabel comboText;
    public UILabel cmoboScoreText;

    public UILabel clearText;
    public UILabel clearScoreText;

    public UILabel levelText;
    public UILabel levelScoreText;

    public UILabel roleText;
    public UILabel roleScoreText;

    public UILabel goldText;
    public UILabel expText;
    public UISlider levelProg;
    public UILabel levelProgText;

    
    public void SetUp(int score,int gold,int exp)
    {
        // Values appear as plain integer text, e.g. 1500 becomes "1500".
        scoreText.text = score.ToString();
        goldText.text = gold.ToString();
        expText.text = exp.ToString();
           

    }
}
