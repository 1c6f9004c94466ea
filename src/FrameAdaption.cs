/*
 * Every frame, resets this object's scale from PanelAdaptionScript. On screens whose
 * height-to-width ratio exceeds 1.5 by at least 0.01, it also stretches the background and bottom
 * objects vertically. The stretch is computed once from the gap between the two anchors of the
 * shared CenterScaleAdaption. It is then cached in backgroundScale with isStarted set, so later
 * frames only reapply the cached y scale.
 */
using UnityEngine;

public class FrameAdaption : MonoBehaviour {
	public GameObject background;
	public GameObject bottom;
	public CenterScaleAdaption scaleAdaption;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		transform.localScale = PanelAdaptionScript.GetLocalScale();
		float factor = (float)Screen.height / Screen.width;
		if(factor - 1.5f >= 0.01) {
			Vector3 edgeScale = background.transform.localScale;
			Vector3 tempBottom = bottom.transform.localScale;
			if(scaleAdaption.isStarted) {
				background.transform.localScale = new Vector3(edgeScale.x, scaleAdaption.backgroundScale, edgeScale.z);
				bottom.transform.localScale = background.transform.localScale;
			}
			else {
				// GetDelta gives the anchor gap relative to 760, minus one. For example, a gap of
				// 912 gives 0.2, so the y scale is multiplied by 1.2.
				float delta = GetDelta(scaleAdaption.topAnchor, scaleAdaption.bottomAnchor, 760);
				Debug.Log("delta: " + delta);
				background.transform.localScale = new Vector3(edgeScale.x, edgeScale.y * (delta + 1), edgeScale.z);
				bottom.transform.localScale = background.transform.localScale;
				scaleAdaption.backgroundScale = background.transform.localScale.y;
				scaleAdaption.isStarted = true;
			}
		}
	}
	
	private float GetDelta(UIAnchor topAnchor, UIAnchor bottomAnchor, int height) {
		Debug.Log("topAnchor: " + GetAnchorPosition(topAnchor).y);
		Debug.Log("bottomAnchor: " + GetAnchorPosition(bottomAnchor).y);
		// Both anchor positions come from GetAnchorPosition, so the result is in the container
		// panel's clip coordinates.
		return (GetAnchorPosition(topAnchor).y - GetAnchorPosition(bottomAnchor).y) / height - 1;
	}
	
	// 传入一个nuiAncho
	private Vector3 GetAnchorPosition(UIAnchor anchor)
	{
		// clipRange holds center x, center y, width z and height w. These rebuild the panel
		// rectangle, and a Top or Bottom anchor takes that edge's midpoint, while other sides stay
		// at the center.
		Rect rect = new Rect();
		UIPanel panel = anchor.container.GetComponent<UIPanel>();
		Vector4 cr = panel.clipRange;
		rect.x = cr.x - 0.5f * cr.z;
		rect.y = cr.y - 0.5f * cr.w;
		rect.width = cr.z;
		rect.height = cr.w;
		float midx = 0.5f * (rect.xMin + rect.xMax);
		float midy = 0.5f * (rect.yMin + rect.yMax);
		Vector3 v = new Vector3(midx, midy, 0f);

		if (anchor.side == UIAnchor.Side.Top)
		{
			v.x = midx;
			v.y = rect.yMax;
		}
		else if (anchor.side == UIAnchor.Side.Bottom)
		{
			v.x = midx;
			v.y = rect.yMin;
		}
		float w = rect.width;
		float h = rect.height;
		v.x += anchor.relativeOffset.x * w;
		v.y += anchor.relativeOffset.y * h;

		// Rounding happens after the relative offset but before the pixel offset, so pixel offsets
		// stay exact.
		v.x = Mathf.Round(v.x);
		v.y = Mathf.Round(v.y);
		v.x += anchor.pixelOffset.x;
		v.y += anchor.pixelOffset.y;
		v.z = anchor.transform.localPosition.z;
		return v;
	}
}
