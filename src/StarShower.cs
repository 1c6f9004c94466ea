/*
 * Plays the star reveal when IsUI is set. SetUp schedules Play1 to Play3 at 0.5, 1.0 and 1.5 s for
 * the earned stars and hides the rest. Each PlayN moves goldPos to its star, spawns ten pooled
 * coins toward goalTrans, then plays a sound, the star animation and the burst particle. With
 * three stars, ShowLive also starts at 1.5 s and chains ShowMove and LiveMove, which fly a life
 * icon from goldPos to liveTrans.
 */
using UnityEngine;

public class StarShower : MonoBehaviour {
    public bool IsUI;
    public UISprite[] starsUI;
    public tk2dSpriteAnimator stars;
    public ParticleSystem bombPar;

    public UISprite live;
    public Transform liveTrans;
    public Transform goalTrans;
    public MakeGold goldPre;
    public ParticleSystem livePar;
    private Vector3 goldPos = new Vector3();

	// Use this for initialization
	void Start () {
        SoundMgr.Instance.LoadSound("showStar");
	}

    public void SetUp(int numStar)
    {
        if (IsUI)
        {
            // Only a three-star result adds the life reward; one and two stars change nothing
            // here.
            switch (numStar)
            {
                case 1:                    
                    break;
                case 2:                    
                    break;
                case 3:
                    // ShowMove runs at 1.7 s, after Play3 has moved goldPos to the third star, so
                    // the life icon starts there.
                    Invoke("ShowLive",1.5f);
                    break;
            }

            //show star motion
            for (int i = 0; i < starsUI.GetLength(0); i++)
            {
                if (i < numStar)
                {
                    if (i == 0)
                        Invoke("Play1", 0.5f);
                    if (i == 1)
                        Invoke("Play2", 1.0f);
                    if (i == 2)
                        Invoke("Play3", 1.5f);
                }
                else
                {
                    starsUI[i].gameObject.SetActive(false);
                }
            }
        }
    }

    void ShowLive()
    {
        livePar.gameObject.SetActive(true);
        livePar.Play();
        Invoke("ShowMove", 0.2f);
    }

    void ShowMove()
    {
        live.gameObject.SetActive(true);
        live.transform.position = goldPos;

        Invoke("LiveMove",0.3f);
    }

    void LiveMove()
    {
        Vector3 pos = live.gameObject.transform.position;
        Vector3[] arraypath = new Vector3[3];
        arraypath[0] = pos;
        // The middle waypoint is raised 0.1 to 0.2 units at random, so the path bends upward
        // before reaching liveTrans.
        arraypath[1] = pos + Vector3.up * Random.Range(0.1f, 0.2f);
        arraypath[2] = liveTrans.position;
        iTween.MoveTo(live.gameObject, iTween.Hash("path", arraypath, "easetype", "linear", "time", 0.7f));
        // The icon is hidden after 0.7 s, matching the tween time.
        Invoke("OnCompele",0.7f);
    }

    void OnCompele()
    {
        live.gameObject.SetActive(false);
    }

    void ShowGold()
    {
        for (int i = 0; i < 10; i++)
        {
            // Spawns from the "GoldPool" pool at the current star. Init gives each coin the goal
            // position.
            MakeGold particle = PoolManager.Pools["GoldPool"].Spawn(goldPre.transform, goldPos, Quaternion.identity).GetComponent<MakeGold>();
            particle.transform.localScale = Vector3.one;
            particle.Init(goalTrans.position);
        }
    }

    void Play1()
    {
        // The length check prevents an index error when fewer star sprites exist than the star
        // being played.
        if (starsUI.Length > 0)
        {
            goldPos = starsUI[0].gameObject.transform.position;
            ShowGold();
            SoundMgr.Instance.PlaySound("showStar", false);
            starsUI[0].animation.Play();
            starsUI[0].gameObject.SetActive(true);           
            bombPar.transform.position = starsUI[0].gameObject.transform.position;
            bombPar.gameObject.SetActive(true);
            bombPar.Play();
        }
    }

    void Play2()
    {
        if (starsUI.Length > 1)
        {
            goldPos = starsUI[1].gameObject.transform.position;
            ShowGold();
            SoundMgr.Instance.PlaySound("showStar", false);
            starsUI[1].animation.Play();
            starsUI[1].gameObject.SetActive(true);
            bombPar.transform.position = starsUI[1].gameObject.transform.position;
            bombPar.gameObject.SetActive(true);
            bombPar.Play();
        }
    }

    void Play3()
    {
        if (starsUI.Length > 2)
        {
            goldPos = starsUI[2].gameObject.transform.position;
            ShowGold();
            SoundMgr.Instance.PlaySound("showStar", false);
            starsUI[2].animation.Play();
            starsUI[2].gameObject.SetActive(true);
            bombPar.transform.position = starsUI[2].gameObject.transform.position;
            bombPar.gameObject.SetActive(true);
            bombPar.Play();
        }
    }
}
