/*
 * Weighted entry Wave.GetSameProb returns whole; only AppearProb drives the draw, while Prob and
 * ProbReduce pass through to the caller.
 */
using UnityEngine;

public class SameProb  {
	private int appearProb;
	public int AppearProb {
		get {
			return appearProb;
		}
		set {
			appearProb = value;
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
	private int probReduce;
	public int ProbReduce {
		get {
			return probReduce;
		}
		set {
			probReduce = value;
		}
	}
}
