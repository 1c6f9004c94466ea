/*
 * Shows an in-game score bar with three star marks placed by the static scores thresholds. On each
 * ScoreAdded message it lights every star whose threshold the score has reached.
 */
using UnityEngine;

public class ProgStarShower : MonoBehaviour {

    public UISprite[] stars;
    public UISlider mySlider;

    /// <summary>
    /// Thresholds set from outside this class; index 2 is treated as the full bar.
    /// </summary>
    public static int[] scores;

    public void SetUp()
    {
        try
        {
            float fullScore = scores[2];
            for (int i = 0; i < 3; i++)
            {
                stars[i].spriteName = "starOff";
                stars[i].width = 38;
                stars[i].height = 38;
                // Each star shifts right from its current spot by threshold / full × 250. For
                // example, scores {100, 200, 400} give offsets of 62.5, 125 and 250. If scores is
                // unset, the exception is only logged.
                stars[i].transform.localPosition = stars[i].transform.localPosition + (Vector3.right 
                    * (scores[i] / fullScore) * 250);
            }
        }
        catch
        {
            Debug.Log(">>>scoresNotSetted");
        }
    }

    void Start()
    {
        Messenger.AddListener("ScoreAdded", OnScoreAdded);
        SetUp();
    }

    void OnDestroy()
    {
        Messenger.RemoveListener("ScoreAdded", OnScoreAdded);
    }

    private void OnScoreAdded()
    {
        mySlider.value = (float)ScoreMgr.Instance.GetScore() / scores[2];


        for (int i = 0; i < 3; i++)
        {
            if (ScoreMgr.Instance.GetScore() >= scores[i] 
                && stars[i].spriteName == "starOff")
            {
                stars[i].spriteName = "starOn";
                stars[i].width = 44;
                stars[i].height = 44;
            }
        }
    }
}
