/*
 * Open and Close just show or hide this module's own GameObject. OnStart loads level "-1" through
 * LevelMgr's loading path.
 */
using UnityEngine;

// 无尽模式界面 (Module.PreparedModule): 主界面的按钮打开, 开始按钮进入无尽关(-1); 无尽关重新开始时回到这里
public class PreparedModuleScript : BaseModuleScript {

	public override void Open() {
		gameObject.SetActive(true);
	}

	public override void Close() {
		gameObject.SetActive(false);
	}

	//主界面的无尽模式按钮
	public void OnOpenButton() {
		OpenModule(Module.PreparedModule, null);
	}

	public void OnStart() {
		LevelMgr.Instance.LoadLevelByLoading("-1");
	}

	public void OnBack() {
		OpenModule(Module.MainModule, null);
	}
}
