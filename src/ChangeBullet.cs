/*
 * Tweens toward a bird over 0.3 s, then gives it a special state and returns itself to BulletPool.
 */
using UnityEngine;

// 炸弹变身的魔法弹: 飞到鸟上, 给它加上状态
public class ChangeBullet : MonoBehaviour {
	private Monster target;
	private SpecialState special;

	public void FireTo(Monster m, SpecialState s) {
		target = m;
		special = s;
		// The position is read once, so the bullet does not follow a bird that moves afterwards.
		iTween.MoveTo(gameObject, iTween.Hash("position", m.transform.position, "time", 0.3f, "oncomplete", "Arrive"));
	}

	void Arrive() {
		target.SetSpecial(special);
		PoolManager.Pools["BulletPool"].Despawn(transform);
	}
}
