using UnityEngine;

public class BackgroundAdaption : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		UIWidget widget = gameObject.GetComponent<UIWidget>();
		Vector3 scale = PanelAdaptionScript.GetLocalScale();
		widget.width = (int)(widget.width / scale.x);
		widget.height = (int)(widget.height / scale.y);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
