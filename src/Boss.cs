/*
 * Builds a boss sprite and a health slider, roams the boss between random points unless it is
 * standing, fires at the shoot point on a cooldown while the game runs and BossMgr allows it, and
 * reports its death to BossMgr.
 */
using UnityEngine;

// Boss: 站着或在鸟链上方游走, 定时向炮台开火(炮台被锁住), 炸弹炸到时掉血, 血尽死亡
public class Boss : MonoBehaviour {
	private BOSSTYPE type;
	private float fireCD;
	private int fireCount;
	private int health;
	private int maxHealth;
	private float fireTime;
	private UISlider healthBar;

	public void SetUp(BOSSTYPE _type, float _fireCD, int _fireCount, bool hideHealth, int _health) {
		type = _type;
		fireCD = _fireCD;
		fireCount = _fireCount;
		health = maxHealth = _health;
		// The sprite name is "boss" plus the type's number, for example "boss1" for BULL.
		gameObject.AddComponent<UISprite>().spriteName = "boss" + (int)type;
		healthBar = new GameObject("health").AddComponent<UISlider>();
		healthBar.transform.parent = transform;
		healthBar.value = 1f;
		healthBar.gameObject.SetActive(!hideHealth);
		if (type != BOSSTYPE.STANDING) Move();
	}

	void Move() {
		// Move is also the oncomplete callback, so the boss keeps heading to a new point in x
		// -250..250, y 250..450 every 3 s.
		iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(Random.Range(-250f, 250f), Random.Range(250f, 450f), 0f), "time", 3f, "easetype", "linear", "oncomplete", "Move"));
	}

	void Update() {
		// These checks return before fireTime grows, so paused time does not count toward the
		// cooldown.
		if (fireCount < 1 || !BossMgr.Instance.canFire || GameStateController.Instance.GetGameState() != GameState.RUN) return;
		fireTime += Time.deltaTime;
		if (fireTime < fireCD) return;
		fireTime = 0;
		for (int i = 0; i < fireCount; i++) {
			GameObject shot = new GameObject("BossShot");
			shot.AddComponent<UISprite>().spriteName = "BossShot";
			shot.transform.position = transform.position;
			iTween.MoveTo(shot, iTween.Hash("position", ShootPoint.Instance.transform.position, "time", 1f, "easetype", "linear"));
			Destroy(shot, 1f);
			// Each shot schedules its own Hit after its 1 s flight, so fireCount 2 hits the shoot
			// point twice.
			Invoke("Hit", 1f);
		}
	}

	void Hit() { ShootPoint.Instance.ShootedByBoss(); }

	public void Hurt() {
		health--;
		// For example, health 3 of 3 falls to 2 and the bar shows about 0.67.
		healthBar.value = (float)health / maxHealth;
		if (health > 0) return;
		BossMgr.Instance.OnBossDead(this);
		Destroy(gameObject);
	}
}
