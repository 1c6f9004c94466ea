/*
 * Base for UI modules. Awake caches the MainSceneScript on UIRoot/Camera/Panel, resets the time
 * scale to 1 and applies the adaptive panel scale. OpenModule forwards to that cached script, so a
 * subclass that overrides Awake must call the base.
 */
using UnityEngine;
using UnityCallInterface;
public class BaseModuleScript : MonoBehaviour{
	protected MainSceneScript mainSceneScript;
	public virtual void Awake(){
		mainSceneScript = GameObject.Find("UIRoot/Camera/Panel").GetComponent<MainSceneScript>();
		Time.timeScale = 1;
		transform.localScale = PanelAdaptionScript.GetLocalScale();
	}
	void Start () {
	
	}
	/// <summary>
	/// 打开
	/// </summary>
	public virtual void Open(){
	}
	/// <summary>
	/// 关闭
	/// </summary>
	public virtual void Close(){
		
	}
	
	public void OpenModule(Module module, object param){
		mainSceneScript.OpenModule(module, param);
	}
	
	void OnEnable()
	{
	}
	/// <summary>
	/// 刷新
	/// </summary>
	public virtual void Refresh(){
	}
}
