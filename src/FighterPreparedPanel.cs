/*
 * Shows the pre-fight panel for a stage of the current chapter. OpenPreparedPanel swaps the two
 * camera depths, moves this panel into view and the main UI panel to y 1000, raises the background
 * widget's depth, and fills in the stage thumbnail, level number and victory goals. It also
 * disables finger gestures and opens the shield button. Close reverses each of these steps,
 * relying on OpenPreparedPanel having stored the background's original depth first. Play spends
 * one health and loads the stage through the loading scene.
 */
using UnityEngine;
using Fabric;
using System.Collections.Generic;

public class FighterPreparedPanel : MonoBehaviour {

    public UILabel levelLabel;
    Vector3 orgPosition = new Vector3(0, 1000, 0);
    int level;
    public GameObject background;
    int depth;
    Camera foregroundCamera;
    Camera backgroundCamera;
    GameObject uiPanel;
    public FingerGestures gestures;
    public ShieldButton shieldButton;
    public GameObject task1;
    public GameObject task2;
    public GameObject task3;
    public UISprite map;
    private UIAtlas atlas;

    void Start() {
        // Cameras and the UI panel are looked up by name only here, so OpenPreparedPanel must not
        // run before Start.
        foregroundCamera = GameObject.Find("ForegroundCamera").GetComponent<Camera>();
        backgroundCamera = GameObject.Find("BackgroundCamera").GetComponent<Camera>();
        uiPanel = GameObject.Find("UIPanel");
        Debug.Log("MapThumbnail/Chapter" + Player.Instance.CurChapter + "Thumbnail-Atlas");
        // Each chapter has its own thumbnail atlas, and the spriteName set in OpenPreparedPanel
        // picks the stage image from it.
        map.atlas = Resources.Load("MapThumbnail/Chapter" + Player.Instance.CurChapter + "Thumbnail-Atlas", typeof(UIAtlas)) as UIAtlas;

        UIWidget taskBottomWidget = GameObject.Find("TaskBottom").GetComponent<UIWidget>();
        // Stretches the bottom task strip to the full screen width in pixels.
        taskBottomWidget.width = Screen.width;

    }

    void Update() {

    }

    public void OpenPreparedPanel(int stageId) {
        int curChapter = Player.Instance.CurChapter;
        Stage stage = ResourcesMgr.Instance.GetStage(curChapter, stageId);
        // Sprite names follow the pattern chapterN-stage: for example, chapter 2, stage 5 gives
        // chapter2-5.
        map.spriteName = "chapter" + curChapter + "-" + stageId;
        
        foregroundCamera.depth = 0;
        backgroundCamera.depth = 1;
        transform.localPosition = Vector3.zero;
        uiPanel.transform.localPosition = orgPosition;
        level = stageId;
        levelLabel.text = "Level  " + stageId;
        // The original depth is saved before being raised to 50, so that Close can restore it.
        depth = background.GetComponent<UIWidget>().depth;
        background.GetComponent<UIWidget>().depth = 50;

        ShowConditionVictory(stage);
        FingerGesturesDisable();
        shieldButton.OpenShieldButton();
    }

    private void ShowConditionVictory(Stage stage) {
        List<VictoryCondition> conditions = stage.GetVictoryConditionList();
        // Shows one task row per condition when there are 1 to 3 conditions. Any other count
        // leaves all three rows unchanged.
        switch (conditions.Count) {
            case 1:
                task1.SetActive(true);
                task1.GetComponentInChildren<UILabel>().text = conditions[0].Description;
                task2.SetActive(false);
                task3.SetActive(false);
                break;
            case 2:
                task1.SetActive(true);
                task1.GetComponentInChildren<UILabel>().text = conditions[0].Description;
                task2.SetActive(true);
                task2.GetComponentInChildren<UILabel>().text = conditions[1].Description;
                task3.SetActive(false);
                break;
            case 3:
                task1.SetActive(true);
                task1.GetComponentInChildren<UILabel>().text = conditions[0].Description;
                task2.SetActive(true);
                task2.GetComponentInChildren<UILabel>().text = conditions[1].Description;
                task3.SetActive(true);
                task3.GetComponentInChildren<UILabel>().text = conditions[2].Description;
                break;
        }
    }

    void FingerGesturesEnable()
    {
        if (gestures != null)
        {
            gestures.enabled = true;
        }
    }

    void FingerGesturesDisable()
    {
        if (gestures != null)
        {
            gestures.enabled = false;
        }
    }

    public void Play() {
        // Health is deducted before loading. The level passed is the stageId saved in
        // OpenPreparedPanel, converted to a string.
        Player.Instance.AddHealth(-1);
        LevelMgr.Instance.LoadLevelByLoading("" + level);
        
    }

    public void Close() {
        // Each step mirrors one in OpenPreparedPanel, and the camera depths go back to foreground
        // 1 and background 0.
        transform.localPosition = orgPosition;
        uiPanel.transform.localPosition = Vector3.zero;
        background.GetComponent<UIWidget>().depth = depth;
        foregroundCamera.depth = 1;
        backgroundCamera.depth = 0;
        FingerGesturesEnable();
        shieldButton.CloseShieldButton();
        
    }
}
