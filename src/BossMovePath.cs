/*
 * Flies the boss sprite along the iTween path named BossPath, from the boss talk sprite to the
 * Stone object of a given chapter on the level-choose map, shrinking it over the same two seconds.
 * Move(chapterId, delay) stores the chapter and schedules the parameterless Move. That Move
 * rewrites the path endpoints, starts the tween, schedules the onFinished callback and records the
 * chapter in the player's boss-move list. Update drives the shrink from the start time that Move
 * stamps.
 */
using UnityEngine;
using Fabric;
using System;

public class BossMovePath: MonoBehaviour {
    private iTweenPath path;
    private float timeDelta;
    private System.DateTime startDateTime;

    public delegate void OnFinished();

    public OnFinished onFinished;

    private int chapterId;

    TweenPosition tweenPosition;

    private LevelChooseController levelChooseController;

    private bool isExcuted = true;

    private bool isCallFinished = false;

    private GameObject panelBossObj;

    private float initTimeDelta = 2f;

    void Start() {
        tweenPosition = gameObject.GetComponent<TweenPosition>();
        GameObject levelChooseObj = GameObject.Find("/UIRoot/LevelChooseMap/LevelChooseController");
        levelChooseController = levelChooseObj.GetComponent<LevelChooseController>();
        panelBossObj = GameObject.Find("/UIRoot/LevelChooseMap/LevelChooseController/Buttons/BossMovePath").transform.FindChild("Panel/BossTalk/Sprite").gameObject;
    }


    void Update() {
        // Scale follows the 2000 ms since Move: after 1000 ms, remainMs is 1000 and scale 0.5
        // becomes 1 - 0.5 / 2 = 0.75. Scale approaches 0.5 near the end and is never set below
        // 0.5. Once the time runs out, the last scale is kept.
        TimeSpan totalTime =  DateTime.Now - startDateTime;
        int remainMs = 2000 -(int) totalTime.TotalMilliseconds;
       if (remainMs > 0) {
            float scale = remainMs/2000f;
            scale = 1 - (1 - scale) / initTimeDelta;
            if (scale < 0.5f) {
                scale = 0.5f;
            }
            gameObject.transform.localScale = new Vector3(scale, scale, scale);
        }
    }

    private void PassAnim() {
        int star = Player.Instance.GetPlayerBossStage(Player.Instance.LastLevel).Star;
        levelChooseController.PassAnim(Player.Instance.LastLevel, star, true);
    }

    public void Move() {
        isExcuted = false;
        gameObject.SetActive(true);
        
        GameObject levelChooseObj = GameObject.Find("/UIRoot/LevelChooseMap/LevelChooseController");
        levelChooseController = levelChooseObj.GetComponent<LevelChooseController>();
        timeDelta = initTimeDelta;
        startDateTime = System.DateTime.Now;
        Vector3[] positions = iTweenPath.GetPath("BossPath");

        Transform buttons = levelChooseObj.transform.FindChild("Buttons");
        Transform thisChapter = buttons.FindChild("Chapter" + chapterId);
        Transform stone = thisChapter.FindChild("Stone");

        // The path's end is replaced by the chapter's Stone position and its start by the talk
        // sprite's position. The designed middle points are kept, while the endpoints follow the
        // current map layout.
        positions[positions.Length - 1] = stone.transform.position;
        panelBossObj = GameObject.Find("/UIRoot/LevelChooseMap/LevelChooseController/Buttons/BossMovePath").transform.FindChild("Panel/BossTalk/Sprite").gameObject;
        UISprite sprite = stone.gameObject.GetComponent<UISprite>();

        gameObject.transform.localScale = Vector3.one;
        gameObject.transform.position = panelBossObj.transform.position;
        positions[0] = gameObject.transform.position;

        iTween.MoveTo(gameObject, iTween.Hash("path", positions, "easetype", "linear", "time", 2f));

        if (onFinished != null) {
            // Fires 0.1 s after the 2 s tween ends, when the boss has arrived. onFinished must be
            // assigned before Move runs, or no callback is scheduled.
            Invoke("InvokeOnFinish", 2.1f);

        } 
        // Each chapter is added to the list only once, and the data is saved only on that first
        // addition.
        if (!Player.Instance.GetBossMoveIdList().Contains(chapterId)) {
            Player.Instance.GetBossMoveIdList().Add(chapterId);
            Player.Instance.GetPlayerDao().SaveData(Player.Instance);
        }
    }
    private void InvokeOnFinish() {
        onFinished();
    }


    public void Move(int chapterId, float timeDelta) {
        this.chapterId = chapterId;
        // chapterId has to be stored before the delayed Move runs, because Move reads it to find
        // the chapter's Stone.
        Invoke("Move", timeDelta);
    }
}
