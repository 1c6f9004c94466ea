/*
 * Moves in a straight line each frame, checks for fire hits at the new spot, and despawns itself
 * beyond 800 on either axis.
 */
using UnityEngine;

// 火焰爆破的火弹: 直线飞行, 烧掉碰到的鸟, 出屏后回池
public class FireBullet : MonoBehaviour {
	private float speed;
	private Vector3 dir;

	public void SetUp(float _speed, Vector3 _dir) {
		speed = _speed;
		dir = _dir;
	}

	void Update() {
		// dir is not normalized here, so its length scales the speed.
		transform.position += dir * speed * Time.deltaTime;
		MonsterListMgr.Instance.CheckFireCollision(transform.position);
		if (Mathf.Abs(transform.position.x) > 800f || Mathf.Abs(transform.position.y) > 800f) PoolManager.Pools["BulletPool"].Despawn(transform);
	}
}
