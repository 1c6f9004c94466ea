/*
 * Named speed controllers stepped together. Update advances each one and broadcasts
 * SpeedControlDone with its name when its ramp ends. AddSC with a name already present replaces
 * that controller.
 */
using System.Collections.Generic;

public class SpeedControllerMgr {
	private Dictionary<string, SpeedController> scDic = new Dictionary<string, SpeedController>();

	public void AddSC(string name) { scDic[name] = new SpeedController(); }

	public SpeedController GetSC(string name) { return scDic[name]; }

	public void Update(float dt) {
		foreach (KeyValuePair<string, SpeedController> sc in scDic) {
			if (sc.Value.Step(dt)) Messenger<string>.Broadcast("SpeedControlDone", sc.Key);
		}
	}
}
