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
		Camera temp = GameObject.Find("UIRoot/LevelChooseMap").GetComponent<Camera>();
		Debug.Log("" + Screen.height + "XXX" + Screen.width + "XXX" + (temp.orthographicSize * 2));
		float screenFactor = (float)Screen.height / (float)Screen.width; 
		float num5 = 1;
		if(screenFactor - factor >= 0.01f) {// 比较矮的手机适配（手机缩放比例大进入这里，变化会增大屏幕宽度）
			Debug.Log("!!!!!!!");
			num5 = temp.orthographicSize * 2 / Screen.height * screenFactor / factor;
		}
		else {
			num5 = temp.orthographicSize * 2 / Screen.height;
		}
		Debug.Log(num5);
		return new Vector3(num5, num5, num5);
	}
	
}
