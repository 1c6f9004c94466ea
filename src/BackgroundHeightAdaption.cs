/*
 * In Start, fixes the camera's orthographic size at 568 and publishes it through the static
 * CameraHeight, which ShootPoint uses to map touches to world units. It also scales the background
 * by 1.775 times the width-to-height ratio.
 */
using UnityEngine;

public class BackgroundHeightAdaption : MonoBehaviour {
	public GameObject backgroundGameObject;//背景图（backgroundwater）
	public Camera camera;
	
	public static float CameraHeight = 480;
	
	// Use this for initialization
	void Start () {
		float screenFactor = (float)Screen.width/Screen.height; 
		camera.orthographicSize = 568;
			
		float size = 1.775f * screenFactor;
		
		CameraHeight = camera.orthographicSize;
		//负责每个背景图
		backgroundGameObject.transform.localScale = new Vector3(size, size, 1);
	}
}
