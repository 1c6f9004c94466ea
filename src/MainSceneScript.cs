/*
 * Shows one main-scene module at a time. Modules sit in an array indexed by the Module enum, and
 * ShowDialog messages are relayed to the dialog.
 */
using UnityEngine;

// 主界面: 切换模块 (按 Module 序号放在 modules 里), 显示提示框
public class MainSceneScript : MonoBehaviour {
	//下次进入主界面时打开的模块
	private static Module startModule = Module.MainModule;
	public BaseModuleScript[] modules;
	public Dialog dialog;

	void Awake() {
		// Subscribed in Awake and removed in OnDestroy, so a destroyed scene no longer receives
		// dialog messages.
		Messenger<string>.AddListener("ShowDialog", ShowDialog);
	}

	void Start() {
		OpenModule(startModule, null);
		// Reset after use, so a requested start module applies to one scene entry only.
		startModule = Module.MainModule;
	}

	void OnDestroy() {
		Messenger<string>.RemoveListener("ShowDialog", ShowDialog);
	}

	public static void OpenStartModule(Module module, FightMode mode) {
		startModule = module;
	}

	public void OpenModule(Module module, object param) {
		for (int i = 0; i < modules.Length; i++) {
			// Empty slots are skipped, and array positions must match Module's numeric values.
			if (modules[i] == null) continue;
			if (i == (int)module) modules[i].Open();
			else modules[i].Close();
		}
		//购买模块的参数是道具类型
		if (param != null) modules[(int)module].SendMessage("ShowItemInfoList", param);
	}

	void ShowDialog(string msg) {
		dialog.Open(msg);
	}
}
