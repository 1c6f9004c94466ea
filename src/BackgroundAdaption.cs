using UnityEngine;

public class BackgroundAdaption : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		UIWidget tempScale = gameObject.GetComponent<UIWidget>();
		Vector3 scale = PanelAdaptionScript.GetLocalScale();
		tempScale.width = (int)(tempScale.width / scale.x);
		tempScale.height = (int)(tempScale.height / scale.y);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
