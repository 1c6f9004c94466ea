/*
 * At start, makes the camera orthographic with a size of half the screen height, so one world unit
 * spans one pixel. It scales scaleObject by screen height over the design height, for example
 * 1080/720 = 1.5, and sets any NGUI root to fixed-size scaling.
 */
using UnityEngine;

public class ScreenPretch : MonoBehaviour 
{
    public GameObject cameraObject;
    public GameObject uiRootObject;
    public GameObject scaleObject;

    public int height;
    public int width;

    private float screenRatio;

    // Use this for initialization
    void Start()
    {
        screenRatio = (float)Screen.width / Screen.height;
        Camera camera = cameraObject.GetComponent<Camera>();
        float scale = (float)Screen.height / height;
        camera.orthographic = true;
        camera.orthographicSize = Screen.height / 2;
        scaleObject.transform.localScale = new Vector3(scale,scale,1F);

        if (uiRootObject != null)
        {
            UIRoot ui = uiRootObject.GetComponent<UIRoot>();
            ui.scalingStyle = UIRoot.Scaling.FixedSize;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
