/*
 * Switches the level between its normal path and a ring phase whenever a PathChange message
 * arrives. PathChange drops repeated and too-quick requests, plays a particle effect and calls
 * Change 0.7 seconds later. On entering the ring, Change saves the current monster list, puts
 * MonsterCreator's special list in its place and shows the ring background. On leaving, it picks a
 * new path animation, despawns the special monsters, restores the saved list and, one time in
 * four, schedules a boss. The two last-number fields carry the path history between exits.
 */
using UnityEngine;
using System.Collections.Generic;

public class PathChanger : MonoBehaviour
{
    public tk2dSpriteAnimator pathAnim;
    public ParticleSystem changePathPar;
    public ParticleSystem reminderPar;

    public tk2dSprite bgSpr;

    /// <summary>
    /// Wave index of the last ring entry; a ring request in the same wave is ignored.
    /// </summary>
    private int lastWave;
    private bool isRing;

    private int lastRandomNumber;
    private int lastlastRandomNumber;

    private int randomNumber;
    /// <summary>
    /// Become true once paths 1 and 2 have been shown. Until both are set, Change will not return
    /// to the path used two exits ago.
    /// </summary>
    private bool pathChoose2 = false;
    private bool pathChoose3 = false;

    List<Monster> specialList = new List<Monster>();
    /// <summary>
    /// The normal monster list, saved while the ring's special list replaces it.
    /// </summary>
    List<Monster> savedMyList = new List<Monster>();


    private void Start()
    {
        Messenger<bool>.AddListener("PathChange", PathChange);
        if (LevelMgr.Instance.IsEndlessLevel())
        {
            pathAnim.Play("-1");
        }
        LevelMgr.Instance.SetIsRing(false, 0);
        lastWave = 0;

        bgSpr.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        Messenger<bool>.RemoveListener("PathChange", PathChange);
    }


    void ReadSpecialList()
    {
        if (SpecialTutorial.IsSpecialTutorial)
        {
            specialList = MonsterCreator.Instance.GetSpecialList(2);
        }
        else
        {
            specialList = MonsterCreator.Instance.GetSpecialList(-1);
        }

    }


    /// <summary>
    /// A ring request while already in RINGRUN, or an exit while in RUN, is dropped. RINGRUN is set
    /// at once on entry, but RUN is set only in Change after the delay.
    /// </summary>
    private void PathChange(bool _isRing)
    {
        //avoid repeating call
        if ((GameStateController.Instance.GetGameState() == GameState.RINGRUN && _isRing)
            || (GameStateController.Instance.GetGameState() == GameState.RUN && !_isRing))
        {
            return;
        }

        isRing = _isRing;

        //enter ring
        if (isRing)
        {
            //Avoid quick change
            if (lastWave == MonsterCreator.Instance.GetWaveIndex())
            {
                return;
            }
            GameStateController.Instance.ChangeToState(GameState.RINGRUN);

        }
        changePathPar.Play();
        Invoke("Change", 0.7f);

    }
    void Change()
    {
        //Path Config
        for (int i = 0; i < 10000; i++)
        {
            randomNumber = Random.Range(0, 3);

            if (randomNumber != lastRandomNumber)
            {
                if (randomNumber == lastlastRandomNumber && !(pathChoose2 && pathChoose3))
                {
                    continue;
                }
                else
                {
                    break;
                }
            }
        }

        // The draw also happens on ring entry, but the path history fields change only on exit.
        LevelMgr.Instance.SetIsRing(isRing, randomNumber);

        //enter
        if (isRing)
        {
            bgSpr.gameObject.SetActive(true);
            lastWave = MonsterCreator.Instance.GetWaveIndex();
            ReadSpecialList();
            savedMyList.Clear();
            // Copies the elements before ChangeMyList swaps in the special list, so the normal
            // list can be put back on exit.
            savedMyList.AddRange(MonsterListMgr.Instance.GetMyList());

            ShootPoint.Instance.RefreshMonster();
            SkillBonusMgr.Instance.ClearAllBonus();
            MonsterListMgr.Instance.ChangeMyList(specialList);
            pathAnim.Play("-2");
            if (!SpecialTutorial.IsSpecialTutorial && !TalkingPanel.IsShowing)
            {
                Messenger<string>.Broadcast("SpecialReminder", "d");
            }
        }
        else
        {
            bgSpr.gameObject.SetActive(false);
            GameStateController.Instance.ChangeToState(GameState.RUN);
            InGameUI.Instance.OnDisBallShower();

            //-1-0
            if (randomNumber == 0)
            {
                lastlastRandomNumber = lastRandomNumber;
                pathAnim.Play("-1");
                lastRandomNumber = 0;
            }
            //2-1
            if (randomNumber == 1)
            {
                lastlastRandomNumber = lastRandomNumber;
                pathAnim.Play("2");
                lastRandomNumber = 1;
                pathChoose2 = true;
            }
            //3-2
            if (randomNumber == 2)
            {
                lastlastRandomNumber = lastRandomNumber;
                pathAnim.Play("3");
                lastRandomNumber = 2;
                pathChoose3 = true;
            }

            //Destroy flying monsters
            for (int i = 0; i < specialList.Count; i++)
            {
                specialList[i].SelfDespawn();
            }

            // The integer range gives 0 to 3, so a boss follows one exit in four. The list stays
            // frozen for 3 seconds until CreateBoss.
            if (Random.Range(0,4) < 1)
            {
                Messenger.Broadcast("ShowBossReminder");
                MonsterListMgr.Instance.OnFrozenByTutorial();
                Invoke("CreateBoss", 3f);
            }

            // The special list is emptied after its monsters are despawned, and the saved list is
            // restored and then cleared for the next ring.
            specialList.Clear();
            MonsterListMgr.Instance.ChangeMyList(savedMyList);
            savedMyList.Clear();
        }
    }
    void CreateBoss()
    {
        // Spawns a MOVING boss at 800 units up with 3 health and unfreezes the monster list that
        // was frozen when the boss reminder was shown.
        BossMgr.Instance.CreateBossAt(Vector3.up * 800, BOSSTYPE.MOVING, FIRETYPE.NORMAL, 5f,1,1f,false, 3);
        MonsterListMgr.Instance.DisFrozen();
    }



}
