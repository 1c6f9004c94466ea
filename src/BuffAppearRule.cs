/*
 * Record tying a buff id to a scope and a count; Wave only stores these and hands them back
 * through BuffAppearRuleList.
 */
using UnityEngine;

public class BuffAppearRule  {
	
	private int id;
	public int Id {
		get {
			return id;
		}
		set {
			id = value;
		}
	}
	
	private int buffId;
	public int BuffId {
		get {
			return buffId;
		}
		set {
			buffId = value;
		}
	}
	
	private int scope;
	public int Scope {
		get {
			return scope;
		}
		set {
			scope = value;
		}
	}
	
	private int count;
	public int Count {
		get {
			return count;
		}
		set {
			count = value;
		}
	}
}
