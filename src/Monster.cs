/*
 * Moves one pooled ball, either along a level path, where LevelMgr turns a step distance into a
 * position, or freely after a shot. Update drives both cases. A glide eases a newly inserted ball
 * onto its slot and then asks MonsterListMgr to check chains. A flying ball advances by its
 * velocity, bounces through WallMgr, triggers SkillBonusMgr and stops when MonsterListMgr reports
 * a hit. SelfDespawn resets its flags before returning it to MonsterPool.
 */
using UnityEngine;

// 小鸟(链上的鸟与炮台上的球): 按步数沿路径定位; 发射后飞行, 撞墙反弹, 撞上鸟链时插入
public class Monster : MonoBehaviour {
	public UISprite spr;
	public UISprite buffSpr;
	public MonsterState myState;
	public bool IsSlowed;
	public int ChangeKind;
	public int PathId { get; set; }
	public SpecialState Special { get { return special; } }

	private int kind;
	private float step;
	private float lastStep;
	private bool moving;
	private SpecialState special;
	private Vector3 velocity;
	private bool flying;
	private float glide;

	public int GetKind() { return kind; }

	public void SetKind(int _kind) {
		kind = _kind;
		// The sprite name comes from the kind, e.g. kind 3 gives "b3". The ChangeTo methods set
		// kinds 10 to 15.
		spr.spriteName = "b" + kind;
	}

	public float GetStep() { return step; }

	public void SetStep(float _step) {
		step = _step;
		// During a glide the position is left to Update's lerp, so the ball doesn't jump.
		if (glide <= 0) transform.position = LevelMgr.Instance.GetPosByStep(step, PathId);
	}

	public void AddStep(float delta) { SetStep(step + delta); }

	// 插入后滑到链上的位置, 滑行中挤开前面的鸟
	public void SetStepDelay(float _step) {
		// No position is set here; Update eases toward the new step for 0.15 seconds.
		step = _step;
		flying = false;
		glide = 0.15f;
		myState = MonsterState.PUSHING;
	}

	public bool IsMoving() { return moving; }

	/// <summary>
	/// Fraction of the path covered, e.g. step 50 on a path of length 200 gives 0.25.
	/// </summary>
	public float GetPercent() { return step / LevelMgr.Instance.GetPathLength(PathId); }

	public void SetSpecial(SpecialState s) {
		special = s;
		buffSpr.spriteName = s.ToString();
		// The buff sprite is named after the enum value and is hidden for NULL.
		buffSpr.gameObject.SetActive(s != SpecialState.NULL);
	}

	public void BreakShield() { SetSpecial(SpecialState.NULL); }

	public void PunchBuff() {
		iTween.PunchScale(buffSpr.gameObject, iTween.Hash("amount", Vector3.one * 0.3f, "time", 0.5f));
	}

	// 撞上泡泡的球碎掉
	public void OnBump(Vector3 from) { SelfDespawn(); }

	public void OnShoot(Vector3 _velocity) {
		velocity = _velocity;
		flying = true;
	}

	public void ChangeToColorErase() { SetKind(10); }
	public void ChangeToBomb() { SetKind(11); }
	public void ChangeToFire() { SetKind(12); }
	public void ChangeToElc() { SetKind(14); }
	public void ChangeToAny() { SetKind(15); }

	public int ChangeToChange() {
		// Keeps the previous kind in ChangeKind and returns it.
		ChangeKind = kind;
		SetKind(13);
		return ChangeKind;
	}

	public void ChangeToNormal(bool dark) { Dark(dark); }

	public void Dark(bool dark) { spr.color = dark ? Color.gray : Color.white; }

	public void SelfDespawn() {
		// Flags are cleared before despawn, so a reused pooled instance starts idle on path 0.
		flying = false;
		glide = 0;
		myState = MonsterState.IDLE;
		PathId = 0;
		PoolManager.Pools["MonsterPool"].Despawn(transform);
	}

	void Update() {
		// Moving is true only if the step changed since the previous frame.
		moving = step != lastStep;
		lastStep = step;
		if (glide > 0) {
			glide -= Time.deltaTime;
			// Closes half the gap each frame while glide remains, and snaps exactly (lerp 1) on
			// the frame it runs out.
			transform.position = Vector3.Lerp(transform.position, LevelMgr.Instance.GetPosByStep(step, PathId), glide > 0 ? 0.5f : 1f);
			if (glide <= 0) {
				myState = MonsterState.MOVING;
				MonsterListMgr.Instance.CheckChains(this);
			}
		}
		// 被吸回的鸟碰到后面的鸟
		if (myState == MonsterState.BACKING && MonsterListMgr.Instance.IfBackCollision(this)) myState = MonsterState.MOVING;
		if (!flying) return;
		transform.position += velocity * Time.deltaTime;
		// May reverse the velocity through the ref parameter when a wall is hit.
		WallMgr.Instance.CheckWallCollsion(this, ref velocity);
		SkillBonusMgr.Instance.CheckBonus(transform.position);
		// A missed ball past 800 on either axis goes back to the pool.
		if (MonsterListMgr.Instance.IfCollision(this)) flying = false;
		else if (flying && (Mathf.Abs(transform.position.x) > 800f || Mathf.Abs(transform.position.y) > 800f)) SelfDespawn();
	}
}
