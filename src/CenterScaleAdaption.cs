using UnityEngine;

// 中间区域的缩放: 算好后 isStarted 为真, FrameAdaption 直接用 backgroundScale
public class CenterScaleAdaption : MonoBehaviour {
	public bool isStarted;
	public float backgroundScale;
	public UIAnchor topAnchor;
	public UIAnchor bottomAnchor;
}
