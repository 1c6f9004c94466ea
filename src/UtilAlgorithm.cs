/*
 * Static helpers for bird colors, frame time and the current stage.
 */
using UnityEngine;

public static class UtilAlgorithm {
	private static Color[] colors = { Color.white, Color.yellow, Color.green, Color.blue, Color.red, new Color(0.6f, 0.2f, 0.8f, 1f), new Color(1f, 0.5f, 0f, 1f) };

	// 普通颜色的鸟: 1黄 2绿 3蓝 4红 5紫 6橙
	public static bool IsNormalBird(int kind) { return kind > 0 && kind < 7; }

	public static float GetDeltaTime() { return Time.deltaTime; }

	/// <summary>
	/// kind indexes colors directly, so kind 3 gives blue; any kind outside 1 to 6 gives white.
	/// </summary>
	public static Color GetColorByKind(int kind) { return IsNormalBird(kind) ? colors[kind] : Color.white; }

	public static Stage GetCurStage() { return MonsterCreator.Instance.Stage; }
}
