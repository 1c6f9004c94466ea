using UnityEngine;

// Boss管理(Boss尚未实现: 没有Boss被创建)
public class BossMgr : MonoBehaviour {
	public static BossMgr Instance;
	public static bool HasBoss;

	void Awake() { Instance = this; }

	public void CreateBossAt(Vector3 pos, BOSSTYPE type, FIRETYPE fire, float fireCD, int fireCount, float scale, bool hideHealth, int health) { }
	public void CreateBullBoss(int health) { }
	public void CreateTweenBoss() { }
	public void CheckBombed(Vector3 pos) { }
}
