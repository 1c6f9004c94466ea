/*
 * Shows a row of ball sprites for a list of kinds, rings and enlarges the current one, and steps
 * to the next as each is used. SetUp must run before AddIndex, because it resets the index and
 * ball count that SetRing and AddIndex read. Separately, the "ShowBallHand" message shows or hides
 * a hand object, which starts hidden.
 */
using UnityEngine;
using System.Collections.Generic;

public class BallShower : MonoBehaviour
{

    public UISprite[] balls;
    public UISprite ring;
    public GameObject hand;

    int index;//当前指向
    int numBalls;//car上的小球数量

    void Awake()
    {
        Debug.Log("ShowBallHand<<Started");
        Messenger<bool>.AddListener("ShowBallHand", ShowHand);
        ShowHand(false);
    }

    void OnDestroy()
    {
        Debug.Log("ShowBallHand<<Removed");
        Messenger<bool>.RemoveListener("ShowBallHand", ShowHand);
    }

    void ShowHand(bool _isShow)
    {
        hand.SetActive(_isShow);
    }


    public void SetUp(List<int> _kindList)
    {
        // Slots past the list length are hidden; e.g. 5 sprites and kinds [2,4] show "b2" and "b4"
        // and hide the other three.
        for (int i = 0; i < balls.GetLength(0); i++)
        {
            if (i < _kindList.Count)
            {
                // Scale is reset because SetRing may have enlarged this slot in an earlier round.
                balls[i].transform.localScale = Vector3.one;
                balls[i].gameObject.SetActive(true);
                balls[i].spriteName = "b" + _kindList[i];
            }
            else
            {
                balls[i].gameObject.SetActive(false);
            }
        }
        index = 0;
        numBalls = _kindList.Count;

        SetRing();
    }

    void SetRing()
    {
        ring.gameObject.SetActive(true);
        ring.transform.position = balls[index].transform.position;
        balls[index].transform.localScale = Vector3.one * 1.3f;

    }

    public void AddIndex()
    {
        balls[index].gameObject.SetActive(false);
        // After the last ball (index numBalls-1) is hidden, the ring goes too and the index stays
        // put.
        if (index >= balls.GetLength(0) || index >= numBalls - 1)
        {
            ring.gameObject.SetActive(false);
            return;
        }
        index++;
        SetRing();
    }
    
    
}
