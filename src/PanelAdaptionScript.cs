using UnityEngine;

// 界面按 640x960 设计, 屏幕较宽时缩小到宽度刚好放下
public static class PanelAdaptionScript {
	public static Vector3 GetLocalScale() {
		// E.g. 768x1024 gives 1024/768/1.5 ≈ 0.889. Screens with a height-to-width ratio of 1.5 or
		// more stay at 1.
		float scale = Mathf.Min(1f, (float)Screen.height / Screen.width / 1.5f);
		return new Vector3(scale, scale, scale);
	}
}
