/*
 * Picks the scene name from GuideDone at the time of the click.
 */
using UnityEngine;

// 登录成功后点击进入游戏; 没做完新手引导的玩家先进新手关(-2)
public class EnterButton : MonoBehaviour {
	void OnClick() {
		LevelMgr.Instance.LoadLevelByLoading(Player.Instance.GuideDone ? "mainScene" : "-2");
	}
}
