using UnityEngine;

public class LodingCircle : MonoBehaviour
{
    public UISlider prog;
    private int index = 0;
    private AsyncOperation async = null; // When loading the Scene
    private int count = 1;

    // Use this for initialization
    void Start()
    {
        async = Application.LoadLevelAsync(LevelMgr.Instance.LevelToLoad);
    }

    // Update is called once per frame
    void Update()
    {
        prog.value = async.progress;
    }
}
