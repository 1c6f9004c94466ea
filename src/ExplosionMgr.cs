/*
 * Plays short effects: most create a sprite named after the effect, with the bird kind appended
 * where one is given, and destroy it after 0.5 s; coins and time bonuses come from pools instead.
 */
using UnityEngine;

// 特效: 爆炸、电击、变色、冰冻、金币与加时
public class ExplosionMgr : SingletonDestroyable<ExplosionMgr> {
	public static ExplosionMgr Instance {
		get { return (ExplosionMgr)mInstance; }
		set { mInstance = value; }
	}
	public TimeAddBonus timeAddPre;
	public MakeGold goldPre;
	public GameObject iceObj;

	// 在该处短暂显示以名字为图的特效
	private void Effect(string name, Vector3 pos) {
		GameObject go = new GameObject(name);
		go.transform.position = pos;
		go.AddComponent<UISprite>().spriteName = name;
		Destroy(go, 0.5f);
	}

	public void MakeBombExp(Vector3 pos) { Effect("BombExp", pos); }
	public void MakeElectric(Vector3 pos) { Effect("Electric", pos); }
	/// <summary>
	/// For example, kind 3 shows the sprite "ColorErase3".
	/// </summary>
	public void MakeColorEraseExp(Vector3 pos, int kind) { Effect("ColorErase" + kind, pos); }
	public void MakeColorChangeExp(Vector3 pos, int kind) { Effect("ColorChange" + kind, pos); }
	public void MakeBirdExp(Vector3 pos, int kind) { Effect("BirdExp" + kind, pos); }
	public void PlayIceBreakPar(Vector3 pos) { Effect("IceBreak", pos); }
	public void MakeFireBombPar() { Effect("FireBomb", ShootPoint.Instance.transform.position); }
	public void MakeCrystalPar(Vector3 pos) { Effect("Crystal", pos); }
	/// <summary>
	/// iceObj must be assigned; true shows it and false hides it.
	/// </summary>
	public void PlayIce(bool on) { iceObj.SetActive(on); }
	public void PlayNice() { InGameUI.Instance.PlayNice(); }

	// 金矿的金币飞向金币栏
	public void MakeCoins(Vector3 pos) {
		// The coin is taken from GoldPool and given the gold text's position as its target;
		// GoldCollected is broadcast at once, not when the coin arrives.
		PoolManager.Pools["GoldPool"].Spawn(goldPre.transform, pos, Quaternion.identity).GetComponent<MakeGold>().Init(InGameUI.Instance.goldText.transform.position);
		Messenger.Broadcast("GoldCollected");
	}

	// immediate: 复活加时立即生效, 倒计时随即继续
	public void MakeTimeAddPar(Vector3 pos, float seconds, bool immediate = false) {
		// Only the immediate path adds time here; otherwise a bonus object is spawned from the
		// "BombExp" pool and its SetUp receives the seconds.
		if (immediate) GameStateController.Instance.AddTime(seconds);
		else PoolManager.Pools["BombExp"].Spawn(timeAddPre.transform, pos, Quaternion.identity).GetComponent<TimeAddBonus>().SetUp(seconds);
	}
}
