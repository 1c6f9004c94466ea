/*
 * Shows the boss's taunt bubble for a chapter. On click it hides the bubble and starts the boss
 * flight through BossMovePath. A small shake of the bubble sprite runs as three rotation tweens
 * chained through rotationStep: tweenPositionFinish starts the first, each finish destroys its
 * tween and advances the step, and Update starts the next tween whenever none is running.
 */
using UnityEngine;

public class BossTalkPanel: MonoBehaviour {
    private UILabel label;
    private BossMovePath bossMovePath;
    private int chapterId;
    private GameObject bossObj;

    private TweenPosition tweenPostion;
    private TweenRotation tweenRotation;
    private GameObject panelBossSpriteObj;
    private string[] strs = { "年轻的冒险者，\n我在后面等着你，\n有种你来打我啊！", "算你狠！\n有种你再揍我一次！", "我就不信你敢再揍我一次！",
        "好吧...\n没什么好说的，\n那就再揍我一次吧！"};
    private int rotationStep = 0;

    private void Awake() {
        label = transform.FindChild("BossTalk/Background/Label").gameObject.GetComponent<UILabel>();
        bossObj = GameObject.Find("/UIRoot/LevelChooseMap/LevelChooseController/Buttons/BossMovePath").transform.FindChild("Boss").gameObject;
        bossMovePath = bossObj.GetComponent<BossMovePath>();
        panelBossSpriteObj = GameObject.Find("/UIRoot/LevelChooseMap/LevelChooseController/Buttons/BossMovePath").transform.FindChild("Panel/BossTalk/Sprite").gameObject;
        tweenPostion = panelBossSpriteObj.GetComponent<TweenPosition>();
        // Both the panel and the boss start hidden until Show and ShowBossWithPosition reveal
        // them.
        gameObject.SetActive(false);
        bossObj.SetActive(false);
    }


    void Start() {
        
    }

    void Update() {
        // The steps rotate from 0 to -20 degrees in 0.05 s, from -20 to 15 in 0.12 s, then from 15
        // back to 0 in 0.1 s. After the third finish, rotationStep is 3 and Update adds no more
        // tweens.
        if (tweenRotation == null) {
            if (rotationStep == 1) {
                tweenRotation = TweenUtil.AddTweenRotation(panelBossSpriteObj, new Vector3(0, 0, -20), new Vector3(0, 0, 15), 0.12f, delegate () {
                    this.tweenRotationFinish();

                });
            } else if (rotationStep == 2) {
                tweenRotation = TweenUtil.AddTweenRotation(panelBossSpriteObj, new Vector3(0, 0, 15), Vector3.zero, 0.1f, delegate () {
                    this.tweenRotationFinish();
                });
            }
        }
    }

    public void OnClick() {
        gameObject.SetActive(false);
        // Passing a delay of 0 starts the boss flight with no wait.
        bossMovePath.Move(chapterId, 0);
    }

    public void Show(int chapterId, float timeDetla) {
        this.chapterId = chapterId;
        gameObject.SetActive(true);
        
        // Chapters 1 to 4 use taunts 0 to 3, and every later chapter reuses the last taunt.
        // chapterId must be at least 1, because 0 would give index -1.
        int index = chapterId > 4 ? 3 : chapterId - 1;
        label.text = strs[index];

        GameObject levelChooseObj = GameObject.Find("UIRoot/LevelChooseMap/LevelChooseController");
        LevelChooseController levelChooseController = levelChooseObj.GetComponent<LevelChooseController>();
        levelChooseController.isPass = true;
        if (Player.Instance.MaxChapterId > 1) {
            // Negating the parent's y position and dividing by its scale offsets the panel against
            // the map's position. For example, parent y -300 at scale 1.5 gives local y 200. This
            // is skipped while MaxChapterId is 1.
            gameObject.transform.localPosition = new Vector3(0, -levelChooseObj.transform.localPosition.y / levelChooseObj.transform.localScale.y, 0);
        }
    }

    public void ShowBossWithPosition(Vector3 v) {
        bossObj.SetActive(true);
        bossObj.transform.position = v;
        bossObj.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
    }
   

    public void tweenPositionFinish() {
        rotationStep = 0;
        tweenRotation = TweenUtil.AddTweenRotation(panelBossSpriteObj, Vector3.zero, new Vector3(0, 0, -20), 0.05f, delegate () {
            this.tweenRotationFinish();
        });
    }
    public void tweenRotationFinish() {
        // Destroying the component and nulling the field is what lets Update start the next step.
        Destroy(tweenRotation);
        tweenRotation = null;
        rotationStep = rotationStep + 1;
    }

}
