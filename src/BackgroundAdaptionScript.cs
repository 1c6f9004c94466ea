/*
 * Scales this object uniformly once, in Awake, from the orthographic size of the camera at
 * UIRoot/LevelChooseMap and the screen's height-to-width ratio compared with factor.
 */
using UnityEngine;

public class BackgroundAdaptionScript : MonoBehaviour {

	
	private float factor = 1.775f;
	
	
	// Use this for initialization
	void Awake () {
		transform.localScale = GetLocalScale();
	}
	
	// 返回局部大小
	private Vector3 GetLocalScale()
	{
		Camera camera = GameObject.Find("UIRoot/LevelChooseMap").GetComponent<Camera>();
		Debug.Log("" + Screen.height + "XXX" + Screen.width + "XXX" + (camera.orthographicSize * 2));
		float screenFactor = (float)Screen.height / Screen.width; 
		float scale;
		if(screenFactor - factor >= 0.01f) {// 比较矮的手机适配（手机缩放比例大进入这里，变化会增大屏幕宽度）
			Debug.Log("!!!!!!!");
			// Only ratios at least 0.01 above factor take this branch. For example, 1136x640 gives
			// exactly 1.775, a difference of 0, so it uses the else branch.
			scale = camera.orthographicSize * 2 / Screen.height * screenFactor / factor;
		}
		else {
			scale = camera.orthographicSize * 2 / Screen.height;
		}
		Debug.Log(scale);
		return new Vector3(scale, scale, scale);
	}
	
}
