/*
 * Regroups the chain's normal birds by colour without moving them, and flags a short busy period.
 */
using UnityEngine;
using System.Collections.Generic;

// 整理技能: 把链上同色的鸟排到一起
public class BirdAjuster : MonoBehaviour {
	public bool IsAjusting { get; private set; }

	public void ReTideBirds(List<Monster> chain) {
		List<Monster> birds = chain.FindAll(m => UtilAlgorithm.IsNormalBird(m.GetKind()));
		List<int> kinds = birds.ConvertAll(m => m.GetKind());
		kinds.Sort();
		// Kinds are sorted ascending and handed back in chain order, so kinds 3,1,3 become 1,3,3.
		for (int i = 0; i < birds.Count; i++) birds[i].SetKind(kinds[i]);
		// IsAjusting stays true for 0.5 s, until AjustDone runs.
		IsAjusting = true;
		Invoke("AjustDone", 0.5f);
	}

	void AjustDone() { IsAjusting = false; }
}
