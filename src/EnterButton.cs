using UnityEngine;

// 登录成功后点击进入游戏
public class EnterButton : MonoBehaviour {
	void OnClick() {
		LevelMgr.Instance.LoadLevelByLoading("mainScene");
	}
}
