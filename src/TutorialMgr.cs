/*
 * Runs the scripted tutorial. Each StepAdd broadcast moves a static step forward, shows that
 * step's text, and may freeze the monsters, pause the wave or unlock skills. At step 10 it stops
 * advancing and instead ends the game as lost once the lead monster passes 95% of the path.
 */
using UnityEngine;
using System.Collections.Generic;

// 新手关(-2)的步骤: 每步的提示, 放出下一波; 自由练习(10)时小球到达终点就结束, 显示教程面板
public class TutorialMgr : MonoBehaviour {
	public static int Step;
	static readonly string[] texts = { "", "点击屏幕发射小球,三个同色小球相连就会消除", "", "", "点击炮台可以交换小球", "换好了,发射吧!", "消除更多的小球吧", "", "小球快到终点了,快使用火焰爆破!", "", "能量满了,点击炮塔技能,然后自由练习吧" };

	void Start() {
		Step = 0;
		Messenger.AddListener("StepAdd", StepAdd);
		InGameUI.Instance.HideSkillButton(true);
	}

	void OnDestroy() { Messenger.RemoveListener("StepAdd", StepAdd); }

	void StepAdd() {
		if (Step == 10) {
			List<Monster> list = MonsterListMgr.Instance.GetMyList();
			if (list.Count > 0 && list[0].GetPercent() > 0.95f) MonsterListMgr.Instance.OnGameLost();
			return;
		}
		// Increments first, so the first StepAdd shows texts[1] and texts[0] never shows.
		InGameUI.Instance.ShowMissionText(texts[++Step]);
		switch (Step) {
		case 1: case 4: MonsterListMgr.Instance.OnFrozenByTutorial(); break;
		case 3: case 7: MonsterListMgr.Instance.WaveRest(1f); break;
		case 8:
			MonsterListMgr.Instance.OnFrozenByTutorial();
			InGameUI.Instance.HideSkillButton(false);
			break;
		case 10: ShootPoint.Instance.TutorialSkillAdd(); break;
		}
	}
}
