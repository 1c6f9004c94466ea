/*
 * Drives the scrolling level-select map. Start marks chapters and buttons as locked, unlocked or
 * cleared from Player data, scrolls to the last stage played, and replays star and unlock
 * animations after a win through chains of timed Invoke calls. Drags move the map through offsetY,
 * and Update adds inertia and the boss auto-scroll. OnMoved keeps only the chapters near the view
 * active. Taps open the prepare panel for a stage or a chapter boss, whose level is encoded as
 * 10000 plus the chapter number. The static forbidDic and isButtonPressed let other code block
 * input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelChooseController : MonoBehaviour
{
	/// <summary>
	/// Taps are ignored while this is true. OnFingerUp clears it.
	/// </summary>
	public static bool isButtonPressed = false;

	//自动弹出准备界面关卡数
	public static int LevelToOpen = 0;

	//缓存游戏中增加的金币
	public static int addStageGold = 0;

	private static int times = 0;

	/// <summary>
	/// Start caps unlockedLevel here. 56 is seven chapters of eight stages.
	/// </summary>
	private const int MAXLEVEL = 56;

	/// <summary>
	/// Vertical scroll of the map. Drags and inertia clamp it to topBGPosition..0.
	/// SetPositionOffset and the isMove auto-scroll set it without clamping.
	/// </summary>
	private float offsetY;

	/// <summary>
	/// Fling speed in units per second. It is set when a drag ends and decays in Update.
	/// </summary>
	private float speedY;

	private bool isDraging;

	//解锁的最大关卡
	private int unlockedLevel = 1;

	/// <summary>
	/// Start keeps the scene x and zeroes y, so offsetY alone is the map's height.
	/// </summary>
	private Vector3 oriPos;

	public Transform bgTransform;

	public GameObject headSprite;

	public LevelButton[] buttons;

	public tk2dSpriteAnimator[] chapters;

	public tk2dSprite[] backgrounds;

	public BoxCollider[] chaptersBoxCollider;

	public PreparePanel preparePanel;

	public ParticleSystem guangquanPar;

	public ParticleSystem passPar;

	public ChapterStar chapterStar;

	public BuyGiftDialog buyGiftDialog;

	public MoreStarDialog moreStarDialog;

	public BaseModuleScript settingModuleScript;

	private RoleShop roleShop;

	public GameObject buyRoleDialog;

	private BossTalkPanel bossTalkPanel;

	private int topBGPosition = -10700;
	//顶部背景终点坐标

	public GameObject smallStar;

	public GameObject midStar;

	public GameObject bigStar;

	public BossMovePath bossMovePath;

	private bool isMove;

	private GameObject settingPanelObj;

	private GameObject settingHelpObj;

	//数据关卡数
	private int lastLevel;

	//章数
	private int lastChapter;

	//上次状态的最高星星数
	private int lastLevelStar;

	private int levelNumber;

	private int starNumber;

	/// <summary>
	/// While it holds any entry, taps and drags are ignored. Start empties it each time the map
	/// loads.
	/// </summary>
	private static Dictionary<string,int> forbidDic = new Dictionary<string, int>();

	/// <summary>
	/// Keyed by GameObject name and filled once in SetChapters. Add throws on a duplicate name.
	/// </summary>
	private Dictionary<string,GameObject> chapterObjDic = new Dictionary<string, GameObject>();

	/// <summary>
	/// Keyed by GameObject name and filled once in SetButtons. ShowButton and HideButton look up
	/// "LevelButton" + stage here.
	/// </summary>
	private Dictionary<string,GameObject> levelButtonObjDic = new Dictionary<string, GameObject>();

	//是否pass动画正在播放中
	public bool isPass;

	//大地图是否打开
	private bool isOpenMist;
	//金币
	private Vector3 goldVector;
	[@HideInInspector]
	private Camera camera;

	private int lockCloundLevel;

	private float startTime;

	/// <summary>
	/// The chapter band OnMoved last saw. A new band triggers showing and hiding of neighbours.
	/// </summary>
	private int lastPositionChapter = 1;

	private float factor = Screen.height / 965.6f / Screen.height;
	
	/// <summary>
	/// Looks up dialogs by absolute scene path. These objects must exist, or the chained Find calls
	/// throw.
	/// </summary>
	private void Awake(){
		buyGiftDialog = GameObject.Find("/UIRoot/Camera/Panel/CenterAnchor/Shop").transform.Find("BuyGiftDialog").GetComponent<BuyGiftDialog>();
		settingPanelObj = GameObject.Find("/UIRoot/Camera/Panel/BLAnchor/Setting").transform.Find("SettingPanel").gameObject;
		settingHelpObj = GameObject.Find("/UIRoot/Camera/Panel/CenterAnchor/Setting").transform.Find("SettingHelp").gameObject;
	}
	
	private  void Start()
	{
		forbidDic.Clear ();
		offsetY = 0f;
		speedY = 0f;
		isDraging = false;
		//为什么y可以拖动而x不行呢
		oriPos = base.transform.position;
		oriPos.y = 0f;
		// The next stage after the highest cleared one.
		unlockedLevel = Player.Instance.MaxStageId + 1;
		passPar.gameObject.SetActive (false);
		if (unlockedLevel > MAXLEVEL) {
			unlockedLevel = MAXLEVEL;
		}
		// These fill chapterObjDic and levelButtonObjDic, which the ShowButton calls below read,
		// so they must run first.
		SetChapters ();
		SetButtons ();
		chapterStar.Refresh ();
		//解锁关卡
		lastLevel = Player.Instance.LastLevel;
		lastLevelStar = Player.Instance.LastLevelStar;

		bossTalkPanel = this.transform.Find("Buttons/BossMovePath/Panel").GetComponent<BossTalkPanel>();
	
		// There are eight stages per chapter: stage 9 gives (9-1)/8+1 = 2. Boss entries 10000+n
		// map straight to chapter n.
		lastChapter = (lastLevel - 1) / 8 + 1;//计算出章数
		if (lastLevel > 10000) {
			lastChapter = lastLevel - 10000;	
		}
		if(lastLevel == 0){
			// With no last level, the max chapter and its neighbours are activated. ShowButton
			// ignores ids outside 1..12.
			ShowButton(Player.Instance.MaxChapterId - 1);
			ShowButton (Player.Instance.MaxChapterId);
			ShowButton (Player.Instance.MaxChapterId + 1);
		}else{
			ShowButton(lastChapter - 1);
			ShowButton (lastChapter);
			ShowButton (lastChapter + 1);
		}


		lastPositionChapter = lastChapter;

		// After at least five plays, returning just scrolls to the last level. Otherwise LockAnim
		// runs the boss and unlock sequence.
		if (Player.Instance.LastLevel > 0 && Player.Instance.PlayStageCount >= 5) {
			
			if(lastLevel > 10000){
				int bossChapter = lastLevel-10000;
				//代表播放了动画但Boss未移动
				if(!Player.Instance.GetBossMoveIdList().Contains(bossChapter + 1) && Player.Instance.GetPlayerBossStage(lastLevel) != null){
					// The boss is won but the next chapter's boss has not moved yet, so scroll to
					// stage 5 of the max chapter (chapter 3 gives 21).
					SetPositionOffset(Player.Instance.MaxChapterId * 8 - 3); 
				}else{
					// bossChapter * 8 is that chapter's last stage.
					SetPositionOffset(bossChapter * 8); 
				}
			}else{
				SetPositionOffset(lastLevel);	
			}

			// Set after scrolling, so any later SetPositionOffset call does nothing.
			isOpenMist = true;
		}

		else {
			//引导页面
			LockAnim();
		}
	}

	public void LockAnim(){
		bool isStoryOpenPreparePanel = false;
		// First visit or no last level: scroll to the max chapter and show its boss talk, or, if
		// the boss has already moved, show the boss at the chapter door.
		if (lastLevel <= 0) {
			if(!Player.Instance.GetBossMoveIdList().Contains(Player.Instance.MaxChapterId)){
				if(Player.Instance.MaxChapterId == 1){
					SetPositionOffset(1);	
				}else{
					SetPositionOffset(Player.Instance.MaxChapterId * 8 - 3);
				}
				bossTalkPanel.Show(Player.Instance.MaxChapterId,2.0f);
				
				// When the boss path finishes, isPass is cleared so taps and drags work again.
				bossMovePath.onFinished = () =>{
					SetPassFalse();
				};				
			}else if(unlockedLevel > 0 && unlockedLevel < buttons.Length + 1){
				SetPositionOffset (unlockedLevel);
				bossTalkPanel.ShowBossWithPosition(chapters[Player.Instance.MaxChapterId - 1].transform.position);	
			}
		}else if(lastLevel > 10000){
			int bossChapter = lastLevel-10000;
			if(!Player.Instance.GetBossMoveIdList().Contains(bossChapter + 1)){
				if(Player.Instance.GetPlayerBossStage(lastLevel) != null){
					SetPositionOffset(Player.Instance.MaxChapterId * 8 - 3); 
					bossTalkPanel.Show(Player.Instance.MaxChapterId,2.0f);
				}else{
					SetPositionOffset(bossChapter * 8); 
					bossTalkPanel.ShowBossWithPosition(chapters[Player.Instance.MaxChapterId - 1].transform.position);
				}
			}else{
				SetPositionOffset(bossChapter * 8); 
				bossTalkPanel.ShowBossWithPosition(chapters[Player.Instance.MaxChapterId - 1].transform.position);
			}
		}else{
			SetPositionOffset(lastLevel);
			bossTalkPanel.ShowBossWithPosition(chapters[Player.Instance.MaxChapterId - 1].transform.position);
		}
		// Below, isMaxStage means the last game unlocked something new, which gets animated.
		// Otherwise only the pending prepare panel opens.
		if(lastLevel != 0){
			if(Player.Instance.isMaxStage){ //上一次播放结果是动画 
				if(lastLevel > 10000){ //上一次打的是boss
					// Boss won: if the pending auto-open is this same boss, reopen it. Otherwise
					// move the head to the chapter door, keep the next stage locked, and start the
					// unlock chain.
					if(LevelToOpen >0 && lastLevel == LevelToOpen){
						AutoOpenPreparePanel(LevelToOpen);
					}else{
						int bossIndex = lastLevel - 10000;
						headSprite.transform.position = chapters[bossIndex - 1].gameObject.transform.position 
							+ new Vector3(-50f, 50f, 0F);
						// levelNumber becomes the chapter's last stage, so boss 10002 gives 16.
						// OpenDoor, GoalDoor and MoveHeadSpr then target stage 17.
						levelNumber = (lastLevel - 10000) * 8;
						isStoryOpenPreparePanel = true;
						guangquanPar.gameObject.SetActive(false);
						
						string bottomName = "UIRoot/LevelChooseMap/LevelChooseController/Buttons/" +
							"LevelButton" + (levelNumber  + 1).ToString() + "/AnimatedSprite";
						GameObject spriteAnimator = GameObject.Find(bottomName);
						tk2dSpriteAnimator buttonAnim = spriteAnimator.GetComponent<tk2dSpriteAnimator>();
						buttonAnim.Play("lock"); 
						
						// The delays order the steps: auto-scroll stops at 0.5 s, the head moves
						// at 0.6 s, the door shakes at 1 s, guangquanPar shows at 1.3 s, the door
						// opens at 1.4 s, and isPass clears at 3 s.
						bossMovePath.onFinished = () =>{
							isMove = true;
							Invoke ("SetMove" , 0.5f);
							Invoke ("OpenDoor" , 1f);
							Invoke ("MoveHeadSpr" , 0.6f);
							Invoke ("GoalDoor" , 1.4f);
							Invoke ("ShowSprite" , 1.3f);
							Invoke ("SetPassFalse" , 3f);								
						};
					}
				}else if(unlockedLevel - lastLevel == 1) { //单个解锁
					// This is zero when the new stage opens a chapter (9, 17, ...). In that case
					// the head goes to the boss door instead of the next button.
					if(((unlockedLevel % 8) - 1) != 0){
						if(Player.Instance.GetPlayerStage(lastChapter,lastLevel) != null){
							int starNum = Player.Instance.GetPlayerStage(lastChapter,lastLevel).Star;
							PassAnim(lastLevel, starNum, true);
							isStoryOpenPreparePanel = true;
						}else{
							isStoryOpenPreparePanel = false;
						}
					}else{
						if(Player.Instance.GetPlayerStage(lastChapter,lastLevel) != null){
							int starNum = Player.Instance.GetPlayerStage(lastChapter,lastLevel).Star;
							StarShake(lastLevel , starNum, true);
							// StarShake has just set levelNumber to lastLevel, so the head starts
							// on the button just won.
							headSprite.transform.position = buttons[levelNumber  - 1].gameObject.transform.position + new Vector3(-40f, 40f, 0f);
							// The delay grows with stars: 3 stars waits 2.2 s, until the star pops
							// end.
							Invoke("MoveHeadToBoss",starNum * 0.4f + 1.0f);
						}					
					}
				}else{
					AutoOpenPreparePanel(LevelToOpen);
				}

			}else if(lastLevel < 10000){
				AutoOpenPreparePanel(LevelToOpen);
				if(Player.Instance.GetPlayerStage(lastChapter,lastLevel).Star > lastLevelStar && lastLevelStar != 0) {
					int starNum = Player.Instance.GetPlayerStage(lastChapter,lastLevel).Star;
					StarShake(lastLevel , starNum);
				}
			}
		}
	}

	//自动弹出准备关卡页面
	public void AutoOpenPreparePanel(int level){
		// Reads LevelToOpen and ignores the level argument. If it differs from the last level
		// played, it becomes the next target: after stage 16 the boss 10002, after boss 10002
		// stage 17. A target that was already played becomes -1, and nothing opens.
		Debug.Log ("AutoOpenPreparePanel");
		int tempLastLevel = Player.Instance.LastLevel;
		if (LevelToOpen > 0) {
			if (tempLastLevel != LevelToOpen) {
				//下一个打boss
				if (tempLastLevel < 10000) {
					if (tempLastLevel % 8 == 0) {
						LevelToOpen = 10000 + tempLastLevel / 8;
						if(Player.Instance.GetPlayerBossStage(LevelToOpen) != null) {
							LevelToOpen = -1;
						}
					} else {
						Debug.Log(Player.Instance.GetPlayerStage(LevelToOpen));
						if (Player.Instance.GetPlayerStage(LevelToOpen) != null) {
							LevelToOpen = -1;
						}
					}
				} else {
					LevelToOpen = (tempLastLevel - 10000) * 8 + 1;
					if (Player.Instance.GetPlayerStage(LevelToOpen) != null) {
						LevelToOpen = -1;
					}
				}
			}
			Debug.Log(LevelToOpen);
			if (LevelToOpen > 0) {
				OpenPreparePanel(LevelToOpen);
			}
		}
	}

	private void SetPosition(){
		Debug.Log (levelNumber);
		// Scrolls to ten stages past levelNumber.
		SetPositionOffset(levelNumber  + 10);
	}

	private void SetMove() {
		isMove = false;
	}

	private void MoveHeadToBoss(){
		// levelNumber / 8 - 1 picks the chapter whose last stage is levelNumber: stage 16 gives
		// chapters[1]. Values below 8 fall back to chapters[0].
		int chapterIndex = levelNumber / 8;
		if(chapterIndex <= 0){
			chapterIndex = 0;
		}else{
			chapterIndex -= 1;
		}
		Vector3 toPosition = chapters[chapterIndex].gameObject.transform.position + new Vector3(-50f , 50f , 0F);
		iTween.MoveTo(headSprite , toPosition , 2);
		Invoke("InvokeAutoOpenPreparePanel",1.5f);
		// The panel opens at 1.5 s, while the 2 s head move is still running.
		Invoke("SetPassFalse" , 1.5f);
	}

	private void InvokeAutoOpenPreparePanel(){
		AutoOpenPreparePanel (LevelToOpen);
	}

	private void UnlockClound(int level , float timeDelta){
		// Stores the level for the parameterless overload and schedules OpenDoor after timeDelta.
		lockCloundLevel = level;
		Invoke ("OpenDoor" , timeDelta);
	}

	private void UnlockClound(){
		// Shakes the button of lockCloundLevel 10 units on y for 1.2 s.
		Hashtable args = new Hashtable();
		args.Add("amount" , new Vector3(0, 10, 0));
		args.Add("time" , 1.2f);
		string bottomName = "UIRoot/LevelChooseMap/LevelChooseController/Buttons/" +
			"LevelButton" + (lockCloundLevel).ToString () + "/AnimatedSprite";
		GameObject spriteAnimator = GameObject.Find (bottomName);
		tk2dSpriteAnimator buttonAnim = spriteAnimator.GetComponent<tk2dSpriteAnimator> ();
		iTween.ShakePosition (buttonAnim.gameObject, args);
	}

	public void PassAnim(int lastLevel , int star, bool pass){//前一个关卡
		// Plays the animation for an ordinary stage win: stars on the won button, then the next
		// button opens. The timed steps shift by 0.2 s per star so they follow the star pops.
		Debug.Log ("PassAnim");
		levelNumber = lastLevel;
		starNumber = star;
		isPass = pass;
		headSprite.transform.position = buttons[levelNumber - 1].gameObject.transform.position + new Vector3(-40f, 40f, 0f);
		guangquanPar.gameObject.SetActive (false);
		StarShake (lastLevel , star, pass);

		string bottomName = "UIRoot/LevelChooseMap/LevelChooseController/Buttons/" +
			"LevelButton" + (levelNumber + 1).ToString () + "/AnimatedSprite";
		GameObject spriteAnimator = GameObject.Find (bottomName);
		tk2dSpriteAnimator buttonAnim = spriteAnimator.GetComponent<tk2dSpriteAnimator> ();
		buttonAnim.Play ("lock"); 
			// With 3 stars, the head moves at 1.9 s, the door shakes at 2.6 s, it opens with
			// guangquanPar at 2.9 s, and isPass clears at 4.6 s.
			Invoke ("OpenDoor" , star*0.2f + 2.0f);
			Invoke ("MoveHeadSpr" , star*0.2f + 1.3f);
			Invoke ("ShowSprite" , star*0.2f + 2.3f);
			Invoke ("GoalDoor" , star*0.2f + 2.3f);
			Invoke ("SetPassFalse" , star*0.2f + 4f);
	}

	private void OpenDoor(){
		// Targets stage levelNumber + 1 by its scene path, keeps it on the lock clip, and shakes
		// it for 0.3 s.
		string bottomName = "UIRoot/LevelChooseMap/LevelChooseController/Buttons/" +
			"LevelButton" + (levelNumber +1).ToString () + "/AnimatedSprite";
		GameObject spriteAnimator = GameObject.Find (bottomName);
		tk2dSpriteAnimator buttonAnim = spriteAnimator.GetComponent<tk2dSpriteAnimator> ();
		buttonAnim.Play ("lock"); 
		Hashtable args = new Hashtable();
		args.Add("amount" , new Vector3(0, 10, 0));
		args.Add("time" , 0.3f);
		iTween.ShakePosition (buttonAnim.gameObject, args);
	}

	private void GoalDoor(){
		// buttons is 0-based, so buttons[levelNumber] is stage levelNumber + 1, the button
		// OpenDoor shook. Its clip becomes the zero-star "0".
		passPar.transform.position = buttons[levelNumber ].gameObject.transform.position;
		passPar.gameObject.SetActive (true);
		passPar.Play (); 
		string bottomName = "UIRoot/LevelChooseMap/LevelChooseController/Buttons/" +
			"LevelButton" + (levelNumber +1).ToString () + "/AnimatedSprite";
		GameObject spriteAnimator = GameObject.Find (bottomName);
		tk2dSpriteAnimator buttonAnim = spriteAnimator.GetComponent<tk2dSpriteAnimator> ();
		buttonAnim.Play ("0");
	}

	//人物动画
	private void MoveHeadSpr(){
		// The head glides over 2 s to the next stage's button.
		Vector3 toPosition = buttons[levelNumber ].gameObject.transform.position + new Vector3(-40f, 40f, 0F);
		iTween.MoveTo(headSprite, toPosition, 2);
	}

	//星星动画
	private void ShowSprite(){
		//动画之后打去获取关卡界面
		guangquanPar.gameObject.SetActive (true);
		// AutoOpen fires 1 s after guangquanPar appears, and isPass clears a second later.
		Invoke ("AutoOpen" , 1f);
		Invoke ("SetPassFalse" , 2f);
	}

	private void AutoOpen(){
		AutoOpenPreparePanel (LevelToOpen);
	}

	private void SetPassFalse(){
		isPass = false;
	}

	private void StarShake4(){
		// Replays three stars on stage 8.
		StarShake (8 , 3, true);
	}

	private void StarShake(int lastLevel , int star, bool pass = false){//前一个关卡
		// Boss levels have no stage button to decorate, so they are skipped.
		if(lastLevel > 10000) return;
		levelNumber = lastLevel;
		starNumber = star;
		isPass = pass;
		SetObjPos(lastLevel);
		SetInitSprite (lastLevel, star, isPass);
		// The stars pop 1 s after the button is reset to the zero-star clip.
		Invoke ("UseShake" , 1f);
	}

	private void UseShake(){
		// Each star scales down from double size over 1 s, and each pop starts 0.2 s after the
		// previous one. Counts other than 1 to 3 show nothing.
		switch (starNumber) {
			case 1:
				StarShake1();
				break;
			case 2:
				StarShake1 ();
				Invoke("StarShake2" , 0.2f);
				break;
			case 3:
				StarShake1 ();
				Invoke("StarShake2" , 0.2f);
				Invoke("StarShake3" , 0.4f);
				break;
			default:
				break;
		}
	}

	private void StarShake1(){
		SetObjActive (true, false, false);
		iTween.ScaleFrom(smallStar,new Vector3(2,2,2),1);
	}

	private void StarShake2(){
		SetObjActive (true, true, false);
		iTween.ScaleFrom(midStar,new Vector3(2,2,2),1);
	}
	private void StarShake3(){
		SetObjActive (true, true, true);
		iTween.ScaleFrom(bigStar,new Vector3(2,2,2),1);
	}

	private void SetObjActive(bool showSmallStar, bool showMidStar, bool showBigStar){
		smallStar.SetActive (showSmallStar);
		midStar.SetActive (showMidStar);
		bigStar.SetActive (showBigStar);
	}

	private void SetObjPos(int index){
		// index is the 1-based stage, so buttons[index - 1] is its button.
		smallStar.transform.position = buttons [index - 1].transform.position + new Vector3 (13.5f, -30f, 0f);
		midStar.transform.position = buttons [index - 1].transform.position + new Vector3 (-26.7f, -14f, 0f);
		bigStar.transform.position = buttons [index - 1].transform.position + new Vector3 (15.5f, 13.5f, 0f);
	}

	private void SetInitSprite(int level, int star, bool pass){
		string bottomName = "UIRoot/LevelChooseMap/LevelChooseController/Buttons/" +
			"LevelButton" + level.ToString () + "/AnimatedSprite";
		GameObject spriteAnimator = GameObject.Find (bottomName);
		tk2dSpriteAnimator buttonAnim = spriteAnimator.GetComponent<tk2dSpriteAnimator> ();
		buttonAnim.Play ("0");
		// Uses the field starNumber, which StarShake sets before this call. The star clip replaces
		// the pops after 1.6 s for 3 stars.
		Invoke ("SetGoalSprite" , starNumber*0.2f + 1f);
	}

	private void SetGoalSprite(){
		SetObjActive (false, false, false);
		string bottomName = "UIRoot/LevelChooseMap/LevelChooseController/Buttons/" +
			"LevelButton" + levelNumber.ToString () + "/AnimatedSprite";
		GameObject spriteAnimator = GameObject.Find (bottomName);
		tk2dSpriteAnimator buttonAnim = spriteAnimator.GetComponent<tk2dSpriteAnimator> ();
		// Hides the pop sprites and shows the final star-count clip on the button.
		buttonAnim.Play (starNumber.ToString ());
	}

	//设置关卡位置
	public void SetPositionOffset (int level) {
		//遮罩出现时不拖动
		if (isOpenMist) {
			return;
		}
		//关卡数最小是5
		if (level < 5) {
			level = 5;
		}
		// Levels below 5 are raised to 5, and the call does nothing once isOpenMist is set.
		// offsetY becomes minus the button's current world y, and OnMoved applies it.
		offsetY = -buttons[level - 1].gameObject.transform.position.y;
		OnMoved();
	}

	private void SetChapters ()
	{
		// Each chapter object is registered by name and hidden. ShowButton activates only those
		// near the view.
		GameObject[] gameObjectList = GameObject.FindGameObjectsWithTag("Chapters");
		for (int i = 0; i < gameObjectList.Length; i++) {
			chapterObjDic.Add(gameObjectList[i].name , gameObjectList[i]);
			gameObjectList[i].SetActive(false);
		}
		Player player = Player.Instance;
		for (int i = 1; i <= chapters.Length; i++) {
			// Cleared chapters play door3. The max chapter plays door2 and becomes tappable when
			// MaxStageId reaches its last stage. Any other chapter plays door1 with its collider
			// off.
			if (i < player.MaxChapterId) {
				chapters [i - 1].Play ("door3");	
			} else if (i == player.MaxChapterId && player.MaxStageId == player.MaxChapterId * 8) {
				chapters [i - 1].Play ("door2");
				chaptersBoxCollider [i - 1].enabled = true;
			} else { 
				chapters [i - 1].Play ("door1");
				chaptersBoxCollider [i - 1].enabled = false;
			}

			// Lit up to index MaxStageId/8: with MaxStageId 10, chapters 1 and 2 are full colour
			// and later ones dimmed.
			if (i - 1 <= player.MaxStageId / 8) {
				backgrounds[i-1].color = new Color(1, 1, 1, 1);
			}else{
				backgrounds[i-1].color = new Color(0, 0, 0, 0.62f);
			}

		}
	
	}

	private void SetButtons ()
	{
		Player _player = Player.Instance;
		GameObject[] gameObjectList = GameObject.FindGameObjectsWithTag("LevelButtons");
		for (int i = 0; i < gameObjectList.Length; i++) {
			gameObjectList[i].SetActive(false);
			levelButtonObjDic.Add(gameObjectList[i].name , gameObjectList[i]);
		}
		// Stage i belongs to chapter ceil(i/8): stage 8 is in chapter 1, stage 9 in chapter 2.
		for (int i = 1; i <= buttons.Length; i++) {
			int numStars = 0;
			//初始化状态星星0个
			int chapter = 0;
			//章
			if(i % 8 == 0){
				chapter = i / 8;
			}else{
				chapter = i/8 + 1;
			}
			PlayerStage playerStage = _player.GetPlayerStage(chapter , i);

			numStars = playerStage == null ? 0 : playerStage.Star;
			//三种状态：锁，解锁未打，解锁已打
			if (i <= _player.MaxStageId + 1) {
				// The next stage stays locked when it lies beyond the max chapter's last stage.
				// Stages further on are always locked.
				if (i == _player.MaxStageId + 1 && i > _player.MaxChapterId * 8) {
					buttons [i - 1].SetUp ("lock",0 , i);	
				}else {
					buttons [i - 1].SetUp ("unlock", numStars, i);
					// The loop runs upward, so the highest unlocked stage decides the final state:
					// the head and guangquanPar on the next stage, or the head on a chapter door.
					if (i == _player.MaxStageId + 1) {
						//设置最高关卡
						guangquanPar.gameObject.SetActive (true);
						guangquanPar.transform.position = buttons[i - 1].gameObject.transform.position;
						headSprite.SetActive (true);
						headSprite.transform.position = buttons[i - 1].gameObject.transform.position + new Vector3(-40f, 40f, 0f);
					} else {
						guangquanPar.gameObject.SetActive (false);
						// Door for an earlier stage: stage 16 picks chapters[1], and stages under
						// 8 pick chapters[0].
						int chapterIndex = i / 8;
						if(chapterIndex <= 0){
							chapterIndex = 0;
						}else{
							chapterIndex -= 1;
						}
						headSprite.transform.position = chapters[chapterIndex].gameObject.transform.position + new Vector3(-50f, 50f, 0F);
					}
				}
			} else {
				buttons [i - 1].SetUp ("lock", 0, i);
			}
		}
	}

	public void BackToMain(){
	}

	public void OnFingerUp(FingerEvent e){
		isButtonPressed = false;
	}
	
	public void OnTap(TapGesture e) {
		// While the boss talk panel is shown, every tap goes to it.
		if(bossTalkPanel.gameObject.activeSelf){
			bossTalkPanel.OnClick();
		}else{
			if (e.Selection != null && !isButtonPressed && forbidDic.Count == 0 && !isPass) {
				
				string selectionName = e.Selection.name;
				Debug.Log("selectionName: " + selectionName);

				if(selectionName.Contains("LevelButton")){
					int _level = 1;
					try{
						// The stage number follows the 11-character prefix "LevelButton". If
						// parsing fails, it falls back to stage 1.
						_level = int.Parse(selectionName.Substring(11));
					}catch{}
					
					Player _player = Player.Instance; 
					int _chapter = 0;
					if(_level % 8 == 0){
						_chapter = _level / 8;
					}else{
						_chapter = _level / 8 + 1;
					}
					// Opens only stages up to the next playable one and within the max chapter.
					if(_level <= _player.MaxStageId + 1 && _chapter <= _player.MaxChapterId){
						OpenPreparePanel(_level);
					}
				}
				// A chapter name gives the boss level 10000 + its number, so Chapter3 gives 10003.
				// "LevelButton" does not contain "Chapter", so a button tap never takes this
				// branch.
				if( selectionName.Contains("Chapter") ){
					OpenPreparePanel(10000 + int.Parse(selectionName.Substring(7)));
				}
				// Chapter7 also broadcasts a ShowDialog message.
				if(selectionName.Contains("Chapter7")){
					Messenger<string>.Broadcast("ShowDialog", "后续关卡尽请期待。");
				}
			}
		}
	}

	public void OpenPreparePanel(int _level){
		// Clears the pending auto-open so the same level does not pop up again.
		LevelToOpen = -1;
		int starNumber = 0;
		if(_level > 10000){
			//查询本关章节配置
			Chapter chapter = ResourcesMgr.Instance.GetChapter(_level - 10000);	
			// If the player's total stars are below the chapter's requirement, a boss opens the
			// more-stars dialog instead.
			if(Player.Instance.GetTotalStar() < chapter.Star){
				moreStarDialog.Open(Player.Instance.GetTotalStar(), chapter.Star);
				return;
			}
			Debug.Log ("xxxxxxxxx" + _level);
			PlayerBossStage pbs = Player.Instance.GetPlayerBossStage(_level);
			if(pbs != null){
				starNumber = pbs.Star;
			}
		}else{//小关
			// Stage 1 is buttons[0]. Its star count was cached by LevelButton.SetUp.
			starNumber = buttons[_level-1].NumStars;
		}
		Debug.Log ("_level: "+_level);
		preparePanel.SetUp (_level, starNumber);
	}
	
	public void OnDrag (DragGesture gesture)
	{
		if (!isPass && !isMove && forbidDic.Count == 0) {
			if (gesture.Phase == ContinuousGesturePhase.Updated) {
				offsetY += gesture.DeltaMove.y;
				//顶部背景大于为负数
				offsetY = Mathf.Clamp(offsetY, topBGPosition, 0f);
				OnMoved();

			}
			if(gesture.Phase == ContinuousGesturePhase.Started){
				isDraging = true;
				startTime = Time.time;
			}
			if(gesture.Phase == ContinuousGesturePhase.Ended){
				isDraging = false;
				float dragDuration = Time.time - startTime;
				// Fling speed is the total move over the duration: 300 units in 0.5 s gives 600
				// per second.
				speedY = gesture.TotalMove.y / dragDuration;	
			}
		}
	}

	private void Update() {
		if (isMove) {
			// Auto-scroll during the boss unlock runs at 1000 units per second, without clamping,
			// until SetMove clears isMove.
			offsetY += Time.deltaTime * 1000;
			OnMoved();
		}
		if(!isDraging && speedY != 0){
			// Decays 5% per frame, so 600 becomes 570. Once it falls between -10 and 10 it snaps
			// to 0 and the inertia stops.
			speedY *= 0.95f;
			if(speedY < 10 && speedY > -10){
				speedY = 0;
			}

			offsetY += speedY * Time.deltaTime;
			offsetY = Mathf.Clamp(offsetY, topBGPosition, 0f);
			OnMoved();
		}
	}
	
	private void OnMoved ()
	{
		base.transform.position = oriPos + Vector3.up * offsetY;
		// The background moves at 90% of the map's speed.
		bgTransform.position = oriPos + Vector3.up * offsetY * 0.9f;

		// Each chapter spans 1000 units of local y: y -2500 gives chapter 3.
		int index = (int)((Mathf.Abs(base.transform.localPosition.y / 1000) + 1));
		
		if(index != lastPositionChapter){
			ShowButton(index);
			// Keeps the neighbours of the band active: moving from 2 to 3 hides chapter 1 and
			// shows 4, while moving from 3 to 2 hides 4 and shows 1.
			if(lastPositionChapter > index){
				HideButton(lastPositionChapter + 1);
				ShowButton(index -1);
			}else{
				HideButton(lastPositionChapter - 1);
				ShowButton(index + 1);
			}
			lastPositionChapter = index;
		}
	}
	 
	public static void PutForbitDic(String key, int v){
		// Adds the key or overwrites its value. Input stays blocked until RemoveForbitDic removes
		// every key.
		if (!forbidDic.ContainsKey (key)) {
			forbidDic.Add(key, v);
		}else{
			forbidDic[key] = v ;
		}
	}

	public static void RemoveForbitDic(String key){
		if (forbidDic.ContainsKey (key)) {
			forbidDic.Remove (key);
		}
	}

	// 设置按钮: 打开或收起设置面板
	public void OpenSetting(){
		settingPanelObj.SetActive(!settingPanelObj.activeSelf);
	}

	// 设置面板的音乐, 音效开关 (开关状态是 SoundMgr 存的 PlayerPrefs)
	public void SwitchMusic(){
		// Reads the stored flag (default 1, on) and asks for the opposite state, which toggles the
		// setting.
		SoundMgr.Instance.SetMusicOn(PlayerPrefs.GetInt("musicFlag", 1) == 0);
	}

	public void SwitchSound(){
		SoundMgr.Instance.SetAudioOn(PlayerPrefs.GetInt("voiceFlag", 1) == 0);
	}

	private void ShowButton(int chapterId)
	{
		// Only chapters 1 to 12 have objects, so neighbour ids such as 0 or 13 are ignored.
		if (chapterId < 1 || chapterId > 12) {
			return;
		}
		// Chapter 2 covers stages 9 to 16. Each name must be in the dictionaries, or the lookup
		// throws.
		int start = (chapterId - 1) * 8 + 1;
		int end = chapterId * 8;
		chapterObjDic["Chapter" + chapterId].SetActive(true);
		for(int i =start;i <= end;i++){
			levelButtonObjDic["LevelButton" + i].SetActive(true);
		}
	}

	private void HideButton(int chapterId){
		if (chapterId > 12 || chapterId < 1) {
			return;
		}
		// Mirrors ShowButton: it deactivates the chapter's eight stage buttons, then the chapter
		// object.
		for(int i =(chapterId - 1) * 8 + 1;i <= chapterId * 8;i++){
			levelButtonObjDic["LevelButton" + i].SetActive(false);
		}
		chapterObjDic["Chapter" + chapterId].SetActive(false);
	}
}
