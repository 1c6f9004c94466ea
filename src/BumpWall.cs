/*
 * Registers the wall with WallMgr when it starts.
 */
using UnityEngine;

// 反弹墙: 飞行的球撞到时按墙的朝向反射
public class BumpWall : MonoBehaviour {
	void Start() { WallMgr.Instance.RegeistWall(this); }
}
