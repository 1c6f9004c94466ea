/*
 * Pairs a weight out of 100 with the time Wave.GetAppearTime returns when drawn.
 */
using UnityEngine;

public class AppearTime  {
	
	private int appearProb;
	public int AppearProb {
		get {
			return appearProb;
		}
		set {
			appearProb = value;
		}
	}

	private int time;
	public int Time {
		get {
			return time;
		}
		set {
			time = value;
		}
	}
}
