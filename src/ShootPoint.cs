/*
 * Runs the player's cannon. It keeps the loaded monster, nowMonster, at firePoint and the queued
 * one, nextMonster, shrunk at nextPoint, and rotates the cannon toward touches and drags. On
 * finger-up it fires nowMonster and promotes nextMonster through CreateNew. It also tracks a skill
 * charge capped at three times maxSkillProg, a chain-shot count in the RINGRUN state that leads to
 * a path change, a three-second freeze after ShootedByBoss, and spawning of fire bullets, change
 * bullets and random skill bonuses. Screen positions are converted to world units with
 * BackgroundHeightAdaption.CameraHeight.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShootPoint : SingletonDestroyable<ShootPoint> {
	
	/// <summary>
	/// Hides the base Instance with a typed accessor that casts the shared mInstance.
	/// </summary>
	public static new ShootPoint Instance {
		get { return (ShootPoint)mInstance; }
		set { mInstance = value;}
	}
	
	public Monster monsterPrefab;	// 要发射的monster
	public tk2dSpriteAnimator cannon;
	
	public Transform firePoint;// 炮口
	public Transform nextPoint;
	public FireBullet bulletPerfab;
	
	public ParticleSystem mySkillPar;
	public ParticleSystem myBallPar;
	
	private Monster nowMonster;
	private Monster nextMonster;
	
	private bool buttonPressed;
	private bool canSkill;
	private float curSkillProg;
	/// <summary>
	/// Size of one full skill charge; curSkillProg can hold up to three.
	/// </summary>
	private float maxSkillProg = 200;
	
	private Skill mySkill = Skill.FIRE;
	
	private List<int> skillList = new List<int>();
	private List<Vector3> posList = new List<Vector3>();
	
	private List<int> rList = new List<int>();

	/// <summary>
	/// Shots fired during RINGRUN. At 5 or more, OnFingerUp refuses to fire until ClearRingShoot
	/// resets it.
	/// </summary>
	private int ringShoot;
	
	private Vector3 cannonOriPos;
	
	private GameObject curCannonBase;
	
	public GameObject lockObj;
	
	/// <summary>
	/// Charge still to be added gradually by Update, set by SkillFull or TutorialSkillAdd.
	/// </summary>
	private float skillAddTarget;
	
	private GameObject changeBulletPre;
	
	public int GetNowKind() {
		return nowMonster.GetKind();
	}
	
	/// <summary>
	/// Sets both monsters so the swap done by a cannon tap keeps the same kind.
	/// </summary>
	public void SetNowKind(int kind) {
		nowMonster.SetKind(kind);
		nextMonster.SetKind(kind);
	}
	
	public void SetNextKind(int kind) {
		nextMonster.SetKind(kind);
	}
	
	public void OnButtonPressed() {
		buttonPressed = true;
	}
	
	public void CancelButtonPress() {
		buttonPressed = false;
	}
	
	/// <summary>
	/// Needs at least one full charge, no special tutorial running, and a normal-bird kind loaded.
	/// </summary>
	public bool CanSkill() {
		return ((curSkillProg >= maxSkillProg) && (!SpecialTutorial.IsSpecialTutorial) && (UtilAlgorithm.IsNormalBird(nowMonster.GetKind())) );
	}
	
	public void AddSkillProg(float num) {
		curSkillProg += num;
		// Clamps at three charges. With maxSkillProg 200, 550 plus 100 becomes 600, and the UI
		// receives 3.0.
		if(curSkillProg > maxSkillProg * 3) curSkillProg = maxSkillProg * 3;
		InGameUI.Instance.UpdateSkillProg(curSkillProg / maxSkillProg);
	}
	
	public void CastMySkill() {
		// Spends one charge. For example, 450 becomes 250 and the UI bar shows 1.25.
		curSkillProg -= maxSkillProg;
		InGameUI.Instance.UpdateSkillProg(curSkillProg / maxSkillProg);
		
		// 在这里释放技能
		InGameUI.Instance.UseSkillTutorial();
			
		SkillBonusMgr.Instance.CastSkill(mySkill, transform.position, 1);
		mySkillPar.Play();
	}
	
	private bool InArea(Vector2 pos) {
		// 排除点在UI或传送点区域
		if (pos.y <= Screen.height * 0.2f) return false;
		if (pos.y >= Screen.height * 0.9f) return false;
		return true;
	}
	
	private float lastShootTime;
	
	public void OnFingerDown(FingerEvent e) {
		// Ignores touches while a talking panel or the special tutorial is up, or during RINGRUN.
		if( TalkingPanel.IsShowing || SpecialTutorial.IsSpecialTutorial || GameStateController.Instance.GetGameState() == GameState.RINGRUN) return;
		if(Time.timeScale == 0) return;
		// Tapping the cannon sets buttonPressed so the matching finger-up does not fire. It also
		// swaps the two monsters when a normal bird is loaded.
		if(e.Selection != null && e.Selection.name == "cannon") {
			OnButtonPressed();
			if(UtilAlgorithm.IsNormalBird(nowMonster.GetKind()))OnChangeMonster();
			
			// 新手引导
			if(LevelMgr.Instance.IsTutorialLevel()) {
				if( TutorialMgr.Step < 10 ) Messenger.Broadcast("StepAdd");
			}	
		}
		
		if( e.Selection != null && e.Selection.name == "CannonBase" ) {
			// Tapping a different cannon base moves the shooter onto it, offset by Vector3.back,
			// and repositions both monsters.
			if (e.Selection != curCannonBase) {
				OnButtonPressed();
				curCannonBase = e.Selection;
				transform.position = curCannonBase.transform.position + Vector3.back;
				SetMonsterPosition();
			}
		}
	}
	
	private bool isFrozenByBoss;
	
	// 切换颜色（未发射Monster）
	public void OnChangeMonster() {
		// Swaps current and queued monsters, recolours the ball particles to the new current kind,
		// and moves both to their points.
		Monster temp = nowMonster;
		nowMonster = nextMonster;
		nextMonster = temp;
		myBallPar.startColor = UtilAlgorithm.GetColorByKind(nowMonster.GetKind());
		myBallPar.Play();
		SetMonsterPosition();
	}
	
	// 允许发射Monster 发射
	public void OnFingerUp(FingerEvent e) {
		// While a talking panel shows, a finger-up only advances the dialogue, and the special
		// tutorial step if one is running, and never fires.
		if( TalkingPanel.IsShowing ) {
			Messenger.Broadcast("FingerMessage");
			if (SpecialTutorial.IsSpecialTutorial) Messenger.Broadcast("SpecialStepExc");
			return;	// 引导剧情进行中
		}
		if( SpecialReminder.IsShowing ) {
			Messenger.Broadcast("SpecialReminderDone");
			return;
		}
		// Past step 6 input is ignored. Otherwise the shot proceeds only if it aims within 10
		// degrees of the target: list entry 4 at step 4, otherwise entry 10 moved back 25 steps.
		if(SpecialTutorial.IsSpecialTutorial) {
			if( SpecialTutorial.Step > 6) return;
			// Converts the touch to world units as the offset from screen center times
			// 2*CameraHeight/Screen.height. For example, CameraHeight 568 on a 1136-pixel-tall
			// screen gives a factor of 1.
			Vector3 po = e.Position - new Vector2(Screen.width / 2f, Screen.height / 2f);
			po *= BackgroundHeightAdaption.CameraHeight * 2 / Screen.height;
			Vector3 tarPos;
			if(SpecialTutorial.Step == 4) tarPos = LevelMgr.Instance.GetPosByStep(MonsterListMgr.Instance.GetMyList()[4].GetStep());
			else tarPos = LevelMgr.Instance.GetPosByStep(MonsterListMgr.Instance.GetMyList()[10].GetStep() - 25);
			tarPos.z = 0;
			Vector3 vec1 = po - Instance.transform.position;
			Vector3 vec2 = tarPos - Instance.transform.position;
			vec1.Normalize();vec2.Normalize();
			if(Vector3.Angle(vec1, vec2) < 10) Messenger.Broadcast("SpecialStepExc");
			else {
				Instance.CancelButtonPress();
				return;
			}
		}
		if( Time.timeScale == 0 || ringShoot >= 5) return;	// 连锁模式
			
		// A buttonPressed flag set by a tap on the cannon or a cannon base in the same gesture
		// blocks firing. The 0.2-second gap blocks rapid repeat shots.
		if( !buttonPressed && CanShoot() && Time.time - lastShootTime > .2f )	// 防止快速的误触多次
		{
			lastShootTime = Time.time;
			Vector3 dir = RotateToPos(e.Position);
			cannon.Play(Player.Instance.CurCannonId + "fire");
			// After the fire clip ends, HandleAnimationEvent detaches itself and returns the
			// cannon to its idle clip.
			cannon.AnimationCompleted = HandleAnimationEvent;
			ShootMonster(dir);
			
			// 新手引导
			if(LevelMgr.Instance.IsTutorialLevel()) {
				// In the tutorial level, every shot except at step 10 unfreezes the list and
				// advances the tutorial.
				if( TutorialMgr.Step != 10 ) {
					MonsterListMgr.Instance.DisFrozen();
					Messenger.Broadcast("StepAdd");
				}
			}
		}
		// Cleared whether or not a shot fired, so a press blocks only one release. The earlier
		// returns leave it unchanged.
		buttonPressed = false;
	}
	
	private void HandleAnimationEvent(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip) {
        cannon.AnimationCompleted = null;
        cannon.Play(Player.Instance.CurCannonId + "idle");
    }
	
	// 拖拽炮台
	public void OnDrag(DragGesture gesture) {
		if( Time.timeScale == 0 ) return;
		if( gesture.Phase == ContinuousGesturePhase.Updated ) {	
			RotateToPos(gesture.Position);
		}
	}
	
	/// <summary>
	/// Uses the same screen-to-world mapping as above. It then turns the cannon's up axis toward
	/// the touch, relative to this object, and returns that unit vector for ShootMonster.
	/// </summary>
	public Vector3 RotateToPos(Vector2 tarPos) {
		Vector3 startPos = transform.position;
		Vector2 po = tarPos - new Vector2(Screen.width / 2f, Screen.height / 2f);
		float factor = BackgroundHeightAdaption.CameraHeight * 2 / Screen.height;
		po *= factor;
		Vector3 dir = new Vector3(po.x - startPos.x, po.y - startPos.y, 0);
		
		dir.Normalize();
		cannon.transform.rotation = Quaternion.FromToRotation(Vector3.up, dir);
		SetMonsterPosition();
		return dir;
	}
	
	// 发射Monster
	private void ShootMonster(Vector3 dir)	// 修改此方法应同时修改ChangeMonster()方法
	{
		SoundMgr.Instance.PlaySound("shoot");
		// Kinds 12 and 14 add the fire and flash sounds on top of the shoot sound.
		if(nowMonster.GetKind() == 12) SoundMgr.Instance.PlaySound("fire");
		else if(nowMonster.GetKind() == 14 ) SoundMgr.Instance.PlaySound("flash");
		
		// Launch velocity is the unit direction times 1200.
		nowMonster.OnShoot(dir * 1200);	// 发射一个Monster
		
		if(MonsterListMgr.Instance.AttractCount() < 1) ScoreMgr.Instance.ResetCombo();
		
		// RingShoot runs before CreateNew, so the chain count is updated for the shot just fired.
		RingShoot();	// 连锁模式判断
		CreateNew();	// 出新的monster
		
	}
	
	/// <summary>
	/// Outside RINGRUN the counter resets to 0. Inside it, the fifth shot schedules ClearRingShoot
	/// after 1 s and CheckChange after 0.5 s.
	/// </summary>
	private void RingShoot() {
		if(GameStateController.Instance.GetGameState() == GameState.RINGRUN) {
			InGameUI.Instance.AddBallShowerIndex();
			ringShoot++;
			if(ringShoot >= 5) {
				Invoke("ClearRingShoot", 1);
				Invoke("CheckChange", 0.5f);
			}
		}
		else ringShoot = 0;
	}
	
	private void ClearRingShoot(){
		ringShoot = 0;
	}
	
	private void CheckChange() {
		// Polls every 0.3 s until AttractCount drops below one. It then plays the "nice" effect
		// and broadcasts PathChange(false) 0.6 s later.
		if(MonsterListMgr.Instance.AttractCount() < 1) {
			ExplosionMgr.Instance.PlayNice();
			Invoke("ChangePath", 0.6f);
		}
		else Invoke("CheckChange", 0.3f);
	}
	
	private void ChangePath() {
		Messenger<bool>.Broadcast("PathChange", false);
	}
	
	// 变换群体消除
	public void OnColorErase() {
		nowMonster.ChangeToColorErase();
	}
	
	// 变换炸弹
	public void OnBomb() {
		nowMonster.ChangeToBomb();
	}
	
	// 变换火焰爆炸
	public void OnFireBlast() {
		SoundMgr.Instance.PlaySound("fire");
		ExplosionMgr.Instance.MakeFireBombPar();
		// The particle effect plays first, and the bullets follow 0.5 s later in FireBlast.
		Invoke("FireBlast", 0.5f);
	}
	
	private void FireBlast() {
		SoundMgr.Instance.PlaySound("bomb");
		// Fires twelve pooled bullets at speed 1000, at 30-degree steps clockwise from straight
		// up. For example, i = 3 gives the direction (1, 0, 0).
		for(int i = 0; i < 12; i++) {
			Transform bullet = PoolManager.Pools["BulletPool"].Spawn(bulletPerfab.transform, transform.position, Quaternion.identity);
			Vector3 dir = new Vector3(Mathf.Sin(i * 30 * Mathf.Deg2Rad), Mathf.Cos(i * 30 * Mathf.Deg2Rad), 0);
			dir.Normalize();
			bullet.GetComponent<FireBullet>().SetUp(1000, dir);
		}
	}
	
	public void OnFire() {
		nowMonster.ChangeToFire();
	}
	
	public void OnElc() {
		nowMonster.ChangeToElc();
	}
	
	public void OnAny() {
		nowMonster.ChangeToAny();
	}
	
	// 发射的主力变换颜色
	public void OnChange() {
		// The kind returned by nowMonster's ChangeToChange becomes the queued monster's kind.
		nextMonster.SetKind(nowMonster.ChangeToChange());
	}
	
	public void ShootedByBoss() {
		isFrozenByBoss = true;
		lockObj.SetActive(true);
		// Cancelling first means a repeated hit restarts the full 3-second freeze instead of
		// ending on the earlier timer.
		CancelInvoke("DisFrozenFromBoss");
		Invoke("DisFrozenFromBoss", 3);
	}
	
	private void DisFrozenFromBoss() {
		isFrozenByBoss = false;
		lockObj.SetActive(false);
	}
	
	// 是否可发射
	private bool CanShoot() {
		bool canShoot = true;
		// 结算画面不能发射
		if(MonsterListMgr.Instance.IsAjusting() || MonsterListMgr.Instance.Pause || isFrozenByBoss || GameStateController.Instance.GetGameState() == GameState.END) canShoot = false;
		return canShoot;
	}

	// 调整当前发射线的位置
	private void SetMonsterPosition()
	{
		// The loaded monster sits at firePoint at full size, and the queued one sits at nextPoint
		// at 0.4 scale.
		if (nowMonster != null)
		{
			nowMonster.transform.position = firePoint.transform.position;
			nowMonster.transform.localScale = Vector3.one;
		}
		if (nextMonster != null)
		{	
			nextMonster.transform.position = nextPoint.transform.position;
			nextMonster.transform.localScale = Vector3.one * 0.4f;
		}
	}
	
	// 创建新Monster
	private void CreateNew()
	{
		// Promotes the queued monster, then fills the queue. During RINGRUN it uses a special fire
		// monster from MonsterCreator; otherwise it uses a pooled monster of a random shootable
		// kind.
		nowMonster = nextMonster;

		if (GameStateController.Instance.GetGameState() == GameState.RINGRUN) nextMonster = MonsterCreator.Instance.GetSpecialWaveFireMonster();
		else 
		{	
			nextMonster = PoolManager.Pools["MonsterPool"].Spawn(monsterPrefab.transform).GetComponent<Monster>();
			List<int> colorList = MonsterListMgr.Instance.GetShootableMonster();
			nextMonster.SetKind(colorList[UnityEngine.Random.Range(0, colorList.Count)]);
			// If the promoted monster's kind is no longer shootable, it is re-rolled from the same
			// list.
			if (nowMonster != null && !colorList.Contains(nowMonster.GetKind())) nowMonster.SetKind(colorList[UnityEngine.Random.Range(0, colorList.Count)]);
		}
		// Resets the queued monster to a plain idle state before it is shown.
		nextMonster.SetSpecial(SpecialState.NULL);
		nextMonster.myState = MonsterState.IDLE;
		nextMonster.ChangeToNormal(false);
		SetMonsterPosition();
	}

	// 换一个球
	public void RefreshMonster()
	{
		// Despawns both, then calls CreateNew twice. The first call fills the queue, and the
		// second promotes that new monster and queues another, so both end up fresh.
		if (nowMonster != null) nowMonster.SelfDespawn();
		if (nextMonster != null) nextMonster.SelfDespawn();
		
		CreateNew();
		CreateNew();
	}
	
	public void SkillFull() {
		// Queues enough to reach three charges. For example, from 150 it queues 450, which Update
		// adds at 1000 per second.
		skillAddTarget = maxSkillProg * 3 - curSkillProg;
	}
	
	public void TutorialSkillAdd() {
		// Queues just enough for one full charge. From a higher value this is zero or less, which
		// Update ignores.
		skillAddTarget = maxSkillProg - curSkillProg;
	}
	
	private void Start()
	{
		// Fills both monster slots before the sounds and skill UI are set up.
		RefreshMonster();
		
		// 载入声音
		SoundMgr.Instance.LoadSound("shoot");
		SoundMgr.Instance.LoadSound("fire");
		SoundMgr.Instance.LoadSound("bomb");
		
		// 技能能量条初始化
		curSkillProg = 0;
		maxSkillProg = 200;
		ringShoot = 0;
		// SKill determinated
		if (Player.Instance.GetCurCannonLevelInfo().GetSkillValueDic().ContainsKey((int)Skill.FIRE)) mySkill = Skill.FIRE;
		else if (Player.Instance.GetCurCannonLevelInfo().GetSkillValueDic().ContainsKey((int)Skill.ERASE2)) mySkill = Skill.ERASE2;
		else if(Player.Instance.GetCurCannonLevelInfo().GetSkillValueDic().ContainsKey((int)Skill.FROZEN)) mySkill = Skill.FROZEN;
		else if (Player.Instance.GetCurCannonLevelInfo().GetSkillValueDic().ContainsKey((int)Skill.COLORERASE)) mySkill = Skill.COLORERASE;
		else if(Player.Instance.GetCurCannonLevelInfo().GetSkillValueDic().ContainsKey((int)Skill.COLORCHANGE)) mySkill = Skill.COLORCHANGE;
		else if(Player.Instance.GetCurCannonLevelInfo().GetSkillValueDic().ContainsKey((int)Skill.REPLACEBALL) ) mySkill = Skill.REPLACEBALL;
		else mySkill = Skill.ERASE2;

		lockObj.SetActive(false);
		
		Debug.Log("myskill:" + mySkill.ToString());
		// The skill shown is the first of FIRE, ERASE2, FROZEN, COLORERASE, COLORCHANGE and
		// REPLACEBALL present in the cannon level's skill dictionary, defaulting to ERASE2.
		InGameUI.Instance.SetSkill(mySkill);
		InGameUI.Instance.UpdateSkillProg(curSkillProg / maxSkillProg);
		
		// 设置炮台动画
		cannon.Play(Player.Instance.CurCannonId + "idle");
		cannonOriPos = cannon.transform.position;
	}
	
	void Update() {
		if(skillAddTarget > 0) {
			// Adds 1000 per second. The last frame can overshoot skillAddTarget, but AddSkillProg
			// still clamps at three charges.
			float delta = Time.deltaTime * 1000;
			AddSkillProg(delta);
			skillAddTarget -= delta;
		}
	}
	
	public void FireBombChange() {
		List<Monster> myList = MonsterListMgr.Instance.GetMyList();
		List<Monster> changeList = new List<Monster>();
		List<Monster> showList = new List<Monster>();
		foreach(Monster m in myList) {
			if(UtilAlgorithm.IsNormalBird(m.GetKind())) changeList.Add(m);
		}
		// Picks up to 10 distinct normal-bird monsters at random by removing each pick. With fewer
		// than 10 candidates, every one is chosen.
		for(int i = 0; i < 10 && changeList.Count > 0; i++) {
			int j = UnityEngine.Random.Range(0, changeList.Count);
			showList.Add(changeList[j]);
			changeList.Remove(changeList[j]);
		}
		foreach(Monster m in showList){
			FireMagic(m);
		}
	}
	
	private void FireMagic(Monster m) {
		// Loads the ChangeBullet prefab once and caches it for later calls.
		if(changeBulletPre == null) changeBulletPre = Resources.Load("Prefabs/ChangeBullet") as GameObject;
		ChangeBullet bullet = PoolManager.Pools["BulletPool"].Spawn(changeBulletPre.transform, transform.position, Quaternion.identity).GetComponent<ChangeBullet>();
		bullet.FireTo(m, SpecialState.BOMB);
	}
	
	public void AddTime() {
		GameStateController.Instance.AddTime(15);
	}
	
	public void BallBack() {
		MonsterListMgr.Instance.OnBack();
	}
	
	public void RandomSkill() {
		posList.Clear();
		rList.Clear();
		
		skillList = UtilAlgorithm.GetCurStage().GetFreeSkillList();
		// A stage with no free skills falls back to ERASE for all three bonuses.
		if(skillList.Count < 1) skillList.Add((int)Skill.ERASE);
		
		for(int i = 0; i < 3; i++) {
			int r = UnityEngine.Random.Range(0, skillList.Count);
			rList.Add(r);
			Vector3 bonusPos = new Vector3();
			// Random positions stay within the middle 60% of each axis around the center. For
			// example, a width of 640 allows x from -192 to 192.
			bonusPos.x = UnityEngine.Random.Range(-Screen.width / 2 + Screen.width * 0.2f, Screen.width / 2 - Screen.width * 0.2f);
			bonusPos.y = UnityEngine.Random.Range(-Screen.height / 2 + Screen.height * 0.2f, Screen.height / 2 - Screen.height * 0.2f);
			posList.Add(bonusPos);
			if(skillList.Count < 1) return;
			ExplosionMgr.Instance.MakeCrystalPar(bonusPos);
		}
		
		Invoke("CreateBonus", 0.3f);
	}
	
	private void CreateBonus() {
		// Places the three bonuses using the indices and positions stored by RandomSkill.
		if(rList.Count >= 3 && posList.Count >= 3) {
			for(int i = 0; i < 3; i++) SkillBonusMgr.Instance.CreateBonusAt(posList[i], (Skill)skillList[rList[i]]);
		}
	}
}
