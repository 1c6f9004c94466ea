/*
 * Runs the revive prompt. SetUp restarts a five-second countdown on real time, and Update drains
 * the timer bar and calls OnBack when time runs out. OnReLife revives the player if they hold item
 * 9, and otherwise starts buying goods 33. While a purchase is pending, shouldWait freezes the
 * countdown. The ReLife and TimeContinue messages, listened for from Start, move the flow on.
 */
using UnityEngine;

public class ReLifePanel : MonoBehaviour
{
    public UISprite timerBar;
    public UISprite itemSpr;
    public UILabel itemText;

    public GameObject textObj;

    private float RelifeTime;
    private float startTime;

    private bool isGameOver;

    private int relifeType;
    private bool shouldWait;
    private bool isBought;

    public UILabel btnLabel;


    private bool isStarted;

    public void OnReLife()
    {
        Player player = Player.Instance;
        // Without the item, a purchase starts and the method returns. In test mode the goods are
        // bought at once, and the ReLife broadcast re-enters this method through the listener
        // added in Start.
        if (player.GetPlayerItem(9) == null)
        {
            Goods goods = ResourcesMgr.Instance.GetGoods(33);
            if (!player.testMode)
            {
                shouldWait = true;
                AndroidPurchaseController.Instance.PurchaseUseCash(goods, null);
            }
            else
            {
                Player.Instance.GetPlayerDao().BuyGoods(player, goods);
                Messenger.Broadcast("ReLife");
            }
            return;
        }

        // Revive path: closes the prompt, resumes monsters and timing, and uses up one item 9.
        InGameUI.Instance.DisReLife();
        MonsterListMgr.Instance.OnBack();
        ExplosionMgr.Instance.MakeTimeAddPar(Vector3.zero, 30f * GameStateController.Instance.GetRealDeltaTime(),true);
        GameStateController.Instance.SetTIming(true);
        MonsterListMgr.Instance.DisFrozen();
        shouldWait = false;
        Player.Instance.GetPlayerDao().UseItem(Player.Instance, 9, 1);
    }



    public void OnBack()
    {
        MonsterListMgr.Instance.OnGameOver();
        InGameUI.Instance.DisReLife();
        // Game over stops scaled time.
        Time.timeScale = 0;
    }


	void Start ()
    {
        Debug.Log("count: " + count++);
        RelifeTime = 5;
        Messenger.AddListener("ReLife", OnReLife);
        Messenger.AddListener("TimeContinue", TimeContinue);
        isStarted = true;
	}

    public void TimeContinue()
    {
        shouldWait = false;
    }

    void OnDestroy()
    {
        // Listeners are removed only if Start registered them.
        if (isStarted)
        {
            Messenger.RemoveListener("ReLife", OnReLife);
            Messenger.RemoveListener("TimeContinue", TimeContinue);
        }
    }
    private static int count = 1;
    public void SetUp(bool _isBought = false)
    {
        relifeType = 0;
        startTime = Time.realtimeSinceStartup;
        isGameOver = false;

        timerBar.fillAmount = 1;
        shouldWait = false;
        isBought = _isBought;


        // relifeType is 0 on the first revive when item 9 is held or gold is not above the price.
        // It is 1 when gold exceeds the price of goods 33, and 2 on later revives. An already
        // bought revive keeps 0.
        if (MonsterListMgr.Instance.ReLifeTime == 1 && !isBought)
        {
            if (Player.Instance.GetPlayerItem(9) != null && Player.Instance.GetPlayerItem(9).Amount > 0)
            {
                relifeType = 0;
            }
            else 
                if (Player.Instance.GetGold() > ResourcesMgr.Instance.GetGoods(33).Price)
            {
                relifeType = 1;
            }
            else
            {
            }
        }
        if (MonsterListMgr.Instance.ReLifeTime > 1 && !isBought)
        {
            relifeType = 2;
        }
        string labelStr = "复活" + "\n￥" + ResourcesMgr.Instance.GetGoods(33).Price;

        btnLabel.text = labelStr;
    }

    void Update()
    {
        if (isGameOver || shouldWait)
        {
            // While a purchase is pending the bar stands still, so the wait is not counted.
            if (shouldWait) startTime = Time.realtimeSinceStartup - (1 - timerBar.fillAmount) * RelifeTime;
            return;
        }

        // Real time keeps the countdown running even when scaled time is stopped. For example, 2 s
        // elapsed out of 5 leaves the bar at 0.6.
        float deltaTime = Time.realtimeSinceStartup - startTime;
        if (deltaTime < RelifeTime)
        {
            timerBar.fillAmount = 1 - deltaTime / RelifeTime;
        }
        else
        {
            isGameOver = true;
            OnBack();
        }        
    }
}
