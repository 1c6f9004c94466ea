/*
 * Task progress record with a time and a completion flag.
 */
using System;

public class PlayerTask {
	public int TaskId { get; set; }
	public DateTime Time { get; set; }
	public int Progress { get; set; }
	public bool IsComplete { get; set; }
}
