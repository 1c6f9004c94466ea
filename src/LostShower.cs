/*
 * Fills the loss view with the score and up to two mission results, marking each one with a
 * success or failed sprite. Mission icons and texts come from the scene object named LevelConfig.
 * Each text is judged either as a progress pair or as a score target, then passed to a
 * MissionShower.
 */
using UnityEngine;

public class LostShower : MonoBehaviour {

    public UILabel scoreLabel;
    public UISprite[] xSprs;
    public MissionShower[] myShowers;

    public void SetUp()
    {
        LevelConfig myConfig = GameObject.Find("LevelConfig").GetComponent<LevelConfig>();
        var sprList = myConfig.sprList;
        var textList = myConfig.textList;
        scoreLabel.text = "得分：" + ScoreMgr.Instance.GetScore();
        // Only the score is shown unless icons and texts pair up one to one.
        if (sprList.Count < 1 || sprList.Count != textList.Count)
        {
            return;
        }
        // With one mission, the first shower moves to a fixed spot and the second is hidden.
        if (sprList.Count == 1)
        {
            myShowers[0].transform.localPosition = new Vector3(-60, -170, 0);
            myShowers[1].gameObject.SetActive(false);
        }
        else
        {
            try
            {
                // A text like "3/5" is read as current/target, so 3 < 5 gives failed and "5/5"
                // gives success. Without a '/', the index or parse throws and the catch treats the
                // whole text as a score target; a text that is neither (the boss's "击杀") is failed.
                var texts = textList[1].Split(new char[] { '/' });
                if (int.Parse(texts[0]) < int.Parse(texts[1]))
                {
                    xSprs[1].spriteName = "failed";
                }
                else
                {
                    xSprs[1].spriteName = "success";
                }
            }
            catch
            {
                try
                {
                    int target = int.Parse(textList[1]);
                    if (ScoreMgr.Instance.GetScore() < target)
                    {
                        xSprs[1].spriteName = "failed";
                    }
                    else
                    {
                        xSprs[1].spriteName = "success";
                    }
                }
                catch
                {
                    xSprs[1].spriteName = "failed";
                }
            }
        }

        try
        {
            var texts = textList[0].Split(new char[] { '/' });
            if (int.Parse(texts[0]) < int.Parse(texts[1]))
            {
                xSprs[0].spriteName = "failed";
            }
            else
            {
                xSprs[0].spriteName = "success";
            }
        }
        catch
        {
            try
            {
                int target = int.Parse(textList[0]);
                if (ScoreMgr.Instance.GetScore() < target)
                {
                    xSprs[0].spriteName = "failed";
                }
                else
                {
                    xSprs[0].spriteName = "success";
                }
            }
            catch
            {
                xSprs[0].spriteName = "failed";
            }
            
        }

        // Only the first two entries are shown, to match the two showers and the two marks.
        for (int i = 0; i < sprList.Count && i < 2; i++)
        {
            myShowers[i].SetUp(sprList[i], textList[i]);
        }
    }

}
