/*
 * Tweens a pooled gold coin to a target in 0.5 s. iTween's oncomplete then calls Despawn, which
 * returns the coin to GoldPool.
 */
using UnityEngine;

// 结算时的金币: 飞到目标后回到金币池
public class MakeGold : MonoBehaviour {
	public void Init(Vector3 target) {
		iTween.MoveTo(gameObject, iTween.Hash("position", target, "time", 0.5f, "oncomplete", "Despawn"));
	}

	void Despawn() {
		PoolManager.Pools["GoldPool"].Despawn(transform);
	}
}
