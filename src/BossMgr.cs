/*
 * Creates bosses and keeps the living ones in a list, hurts each boss within 200 units of a bomb,
 * and on a death updates the static HasBoss and broadcasts "BossDead"; every boss reads canFire
 * before firing.
 */
using UnityEngine;
using System.Collections.Generic;

// Boss管理: 创建Boss, 炸弹炸伤附近的Boss, Boss死亡时广播"BossDead"
public class BossMgr : SingletonDestroyable<BossMgr> {
	public static BossMgr Instance {
		get { return (BossMgr)mInstance; }
		set { mInstance = value; }
	}
	public static bool HasBoss;
	private List<Boss> bossList = new List<Boss>();

	/// <summary>
	/// HasBoss is static, so it is reset whenever a new manager wakes.
	/// </summary>
	void Awake() { HasBoss = false; }

	public void CreateBossAt(Vector3 pos, BOSSTYPE type, FIRETYPE fire, float fireCD, int fireCount, float scale, bool hideHealth, int health) {
		Boss boss = new GameObject("Boss").AddComponent<Boss>();
		boss.transform.position = pos;
		boss.transform.localScale = Vector3.one * scale;
		boss.SetUp(type, fireCD, fireCount, hideHealth, health);
		bossList.Add(boss);
		HasBoss = true;
	}

	/// <summary>
	/// Both presets spawn 800 units above the origin and fire one shot every 5 s.
	/// </summary>
	public void CreateBullBoss(int health) { CreateBossAt(Vector3.up * 800, BOSSTYPE.BULL, FIRETYPE.NORMAL, 5f, 1, 1f, false, health); }
	public void CreateTweenBoss() { CreateBossAt(Vector3.up * 800, BOSSTYPE.TWEEN, FIRETYPE.NORMAL, 5f, 1, 1f, false, 3); }

	public void CheckBombed(Vector3 pos) {
		// This loops over a copy because Hurt can reach OnBossDead, which removes the boss from
		// the list.
		foreach (Boss boss in bossList.ToArray()) {
			if (Vector3.Distance(boss.transform.position, pos) < 200f) boss.Hurt();
		}
	}

	public void OnBossDead(Boss boss) {
		bossList.Remove(boss);
		HasBoss = bossList.Count > 0;
		Messenger.Broadcast("BossDead");
	}
	public bool canFire = true;
	public void SetCanFire(bool can) { canFire = can; }
}
