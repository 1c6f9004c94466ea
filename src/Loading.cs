using UnityEngine;

public class Loading : MonoBehaviour {
    float startTime;
    public UISlider progressBar;
    private AsyncOperation async = null; // When loading the Scene
    // Use this for initialization
    void Start () {
	    startTime = Time.time;
	    SoundMgr.Instance.StopAllSound();
        LoadImgs.dicTexture.Clear();
	    async  = Application.LoadLevelAsync(LevelMgr.Instance.LevelToLoad);
    }
	
	// Update is called once per frame
	void Update () 
	{
	    if (async.isDone)
	    {
	        progressBar.value = 1;
	    }
	    else
	    {
	        progressBar.value = async.progress;
	    }
	}
}
