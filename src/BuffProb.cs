/*
 * Weight out of 100 and the buff id Wave.GetBuffId returns when drawn.
 */
using UnityEngine;

public class BuffProb  {

	private int buffId;
	public int BuffId {
		get {
			return buffId;
		}
		set {
			buffId = value;
		}
	}
	
	private int prob;
	public int Prob {
		get {
			return prob;
		}
		set {
			prob = value;
		}
	}
}
