/*
 * Weighted count range for skills: Wave.GetSkillAppearNum picks an entry by AppearProb, then a
 * count starting at StartScope.
 */
using UnityEngine;

public class SkillProb  {
	
	private int appearProb;
	public int AppearProb {
		get {
			return appearProb;
		}
		set {
			appearProb = value;
		}
	}
	private int startScope;
	public int StartScope {
		get {
			return startScope;
		}
		set {
			startScope = value;
		}
	}

	private int endScope;
	public int EndScope {
		get {
			return endScope;
		}
		set {
			endScope = value;
		}
	}
}
