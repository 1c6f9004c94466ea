/*
 * Keeps every enabled tower in the shared static btList; AddHealth changes its health, which
 * starts at 3.
 */
using UnityEngine;
using System.Collections.Generic;

// 坏塔: 被炸弹炸到时掉血
public class BadTower : MonoBehaviour {
	public static List<BadTower> btList = new List<BadTower>();
	public tk2dSpriteAnimator myAnim;
	private float health = 3f;

	void OnEnable() { btList.Add(this); }
	void OnDisable() { btList.Remove(this); }

	public void AddHealth(float delta) {
		health += delta;
		// Disabling runs OnDisable, which also drops the tower from btList; for example three
		// calls with -1 bring 3 down to 0.
		if (health <= 0) gameObject.SetActive(false);
	}

	public void HandleAnimationEvent(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip) {
		anim.AnimationCompleted = null;
	}
}
