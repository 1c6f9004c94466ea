/*
 * Holds the level's state, which starts as START and becomes RUN in Start, and runs the countdown
 * for timed levels. The countdown runs only while NeedTiming is set, SetMaxTime has started
 * timing, and the state is RUN.
 */
using UnityEngine;

// 关卡状态与限时关卡的倒计时
public class GameStateController : SingletonDestroyable<GameStateController> {
	public static GameStateController Instance {
		get { return (GameStateController)mInstance; }
		set { mInstance = value; }
	}
	public bool NeedTiming;

	private GameState state = GameState.START;
	private float maxTime;
	private float leftTime;
	private float timeDeltaBase = 1f;
	private bool timing;
	private bool ticking;

	void Start() {
		SoundMgr.Instance.LoadSound("warning");
		state = GameState.RUN;
	}

	public GameState GetGameState() { return state; }

	public void ChangeToState(GameState s) { state = s; }

	public void SetState(GameState s) { state = s; }

	public void SetMaxTime(float sec) {
		maxTime = leftTime = sec;
		timing = true;
	}

	public void SetTimeDeltaBase(float delta) { timeDeltaBase = delta; }

	public void AddTime(float sec) { leftTime += sec; }

	public float GetLeftTime() { return leftTime; }

	public void SetTIming(bool on) { timing = on; }

	public float GetRealDeltaTime() { return timeDeltaBase; }

	// 剩余时间折算成分数
	public void CalcTime() {
		// The cast happens before the multiply, so 12.7 s left gives 1200 points; the time is then
		// zeroed.
		ScoreMgr.Instance.AddScore((int)leftTime * 100);
		leftTime = 0;
		Messenger.Broadcast("CalcEnd");
	}

	// 鸟链接近终点时的警告声
	public void SetTicking(bool on) {
		// A repeated call with the same value does nothing, so the warning loop starts only once.
		if (on == ticking) return;
		ticking = on;
		if (on) SoundMgr.Instance.PlaySound("warning", true);
		else SoundMgr.Instance.StopSound("warning");
	}

	void Update() {
		if (!NeedTiming || !timing || state != GameState.RUN) return;
		// Scaled by timeDeltaBase: with 10 s left, a 0.02 s frame and a base of 0.5 remove 0.01 s,
		// and the time never drops below zero.
		leftTime = Mathf.Max(0, leftTime - Time.deltaTime * timeDeltaBase);
		InGameUI.Instance.UpdateTimeProg(leftTime / maxTime);
		InGameUI.Instance.RefreshTimeText(((int)leftTime).ToString());
		if (leftTime <= 0) {
			// Clearing timing stops the count, so TimeOver is broadcast once until SetMaxTime or
			// SetTIming turns timing back on.
			timing = false;
			Messenger.Broadcast("TimeOver");
		}
	}
}
