/*
 * Animates the player's card past a friend's card. SetUp fills both cards and starts a three-phase
 * state machine that Update advances. The cards first slide apart horizontally, then swap
 * vertically, then close in to x 0, and the rank sprite appears. Each phase moves the two cards in
 * opposite directions and checks only the player's card against a limit. When the limit is
 * crossed, both cards snap to fixed local positions.
 */
using UnityEngine;

public class OverFriendPanel : MonoBehaviour
{
    public OverPlayer ownPlayer;
    public OverPlayer otherPlayer;

    public UISprite rankText;

    /// <summary>
    /// −1 keeps Update idle until SetUp runs. Step 3, reached after the last phase, matches no case
    /// either, so the cards stay put.
    /// </summary>
    private int step;
    private float speed = 0.5f;


	void Awake ()
    {
        step = -1;
	}
	
	public void SetUp(string name, int score, int rank, string playerId)
    {
        rankText.gameObject.SetActive(false);
        step = 0;
        speed = 1.2f;
        // The player is given rank − 1, one place above the friend. For example, a friend at 4
        // puts the player at 3.
        ownPlayer.SetUp(Player.Instance.Name, ScoreMgr.Instance.GetScore().ToString(), (rank - 1).ToString(), Player.Instance.PlayerId);
        otherPlayer.SetUp(name, score.ToString(), rank.ToString(), playerId);
    }

    public void OnMenuButton()
    {
        InGameUI.Instance.OnMenuButton();
    }

	void Update ()
    {
        switch (step)
        {
                //初始滑入
            case 0:
                // Translate moves by speed units per second along the card's local axes, but the
                // stop tests read localPosition. So the time a phase takes depends on the panel's
                // scale.
                ownPlayer.transform.Translate(Time.deltaTime * speed * Vector3.right);
                otherPlayer.transform.Translate(Time.deltaTime * -speed * Vector3.right);
                if (ownPlayer.transform.localPosition.x > 50f)
                {
                    Vector3 temp = ownPlayer.transform.localPosition;
                    temp.x = 50f;
                    ownPlayer.transform.localPosition = temp;
                    temp = otherPlayer.transform.localPosition;
                    temp.x = -50f;
                    otherPlayer.transform.localPosition = temp;
                    step++;
                }
                break;
                //向上排
            case 1:
                ownPlayer.transform.Translate(Time.deltaTime * speed * Vector3.up);
                otherPlayer.transform.Translate(Time.deltaTime * -speed * Vector3.up);
                if (ownPlayer.transform.localPosition.y > 300f)
                {
                    Vector3 temp = ownPlayer.transform.localPosition;
                    temp.y = 300f;
                    ownPlayer.transform.localPosition = temp;
                    temp = otherPlayer.transform.localPosition;
                    // The friend's card ends at y 0 and the player's at y 300, which reverses
                    // their vertical order.
                    temp.y = -0f;
                    otherPlayer.transform.localPosition = temp;
                    step++;
                }
                break;
                //靠拢
            case 2:
                ownPlayer.transform.Translate(Time.deltaTime * -speed * Vector3.right);
                otherPlayer.transform.Translate(Time.deltaTime * speed * Vector3.right);
                if (ownPlayer.transform.localPosition.x < 0f)
                {
                    Vector3 temp = ownPlayer.transform.localPosition;
                    temp.x = 0f;
                    ownPlayer.transform.localPosition = temp;
                    temp = otherPlayer.transform.localPosition;
                    temp.x = 0f;
                    otherPlayer.transform.localPosition = temp;
                    step++;
                    rankText.gameObject.SetActive(true);
                }
                break;
        }
	}
}
