/*
 * Sets up one level-select button. SetUp plays the button's state clip and shows how much gold is
 * still uncollected on that stage. It runs the lazy lookup in Start itself when needed, so callers
 * may use it first.
 */
using UnityEngine;

public class LevelButton : MonoBehaviour {
	public tk2dSpriteAnimator myAnim;
	public StarShower myStar;
	public int NumStars;

	public tk2dTextMesh textMesh;

	private GameObject goldObj;

	private tk2dTextMesh goldTextMesh;

	private bool isInited;
	// Use this for initialization
	void Start () {
		if (!isInited) {
			if (myAnim == null) {
				myAnim = gameObject.GetComponentInChildren<tk2dSpriteAnimator> ();		
			}
			if (myStar == null) {		
				myStar = gameObject.GetComponentInChildren<StarShower> ();	
			}
			goldObj = transform.Find ("Gold").gameObject;
			if(goldObj != null){
				goldTextMesh = goldObj.transform.Find("Label").GetComponent<tk2dTextMesh>();
			}
			isInited = true;
		}
	}

	//anim是动画名 num是状态（星星个数0，1，2，3） index是数据关卡数（从1开始）
	public void SetUp(string anim, int num = 0, int index = 0){
		// SetUp may run before this component's Start, for example from the controller's own
		// Start.
		if (!isInited) {
			Start();
		}

		if (myAnim != null) {
			myAnim.Play(anim);	
		}
		if (myStar != null) {
			// The animator then plays a clip named after the star count, so num 2 plays "2" and
			// replaces the clip played just above.
			myAnim.Play (num.ToString ());
			myStar.gameObject.SetActive(false);
			textMesh.gameObject.SetActive(true);
		}
		if (anim == "lock") {
			myAnim.Play ("lock");
			textMesh.gameObject.SetActive(false);
		}
		NumStars = num;

		GoldStage goldStage = ResourcesMgr.Instance.GetGoldStage (index);

		if(goldStage == null){
			goldObj.SetActive(false);
		}else{
			PlayerStage playerStage = Player.Instance.GetPlayerStage(index);
			int collectedGold = 0;
			if(playerStage != null || index == Player.Instance.MaxStageId + 1){
				goldObj.transform.localPosition = new Vector3 (3f, -55f, 0f);
				if(playerStage != null){
					collectedGold = playerStage.Gold;
				}
			}
			// Example: a stage offering 50 gold with 20 collected shows 30. If more was collected
			// than offered, it is clamped to 0.
			int leftGold = Mathf.Max(goldStage.Gold - collectedGold,0);

			goldTextMesh.text = leftGold.ToString();
			goldTextMesh.Commit ();
		}
	}
	
	// Update is called once per frame
	void Update () {	
	}
}
