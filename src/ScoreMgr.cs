/*
 * Keeps the current game's score, combo count and task counters, and reacts to each removal of
 * monsters. OnRemoved raises the combo and then calls AddScore, which scales the points by the
 * score skill and buff and passes the total to the UI, the victory checks and listeners. The combo
 * lasts until ResetCombo, and ShowEndScore adds the final bonus before the win sequence.
 */
using UnityEngine;
using System.Collections.Generic;

// 分数、连消、技能充能、技能水晶掉落与任务计数
public class ScoreMgr : SingletonDestroyable<ScoreMgr> {
	public static ScoreMgr Instance {
		get { return (ScoreMgr)mInstance; }
		set { mInstance = value; }
	}

	private int score;
	private int combo;
	private int baseSkillProb;
	private Dictionary<string, int> taskDic = new Dictionary<string, int>();

	public int GetScore() { return score; }

	public void AddScore(int num) {
		// The two multipliers apply in turn and the result is cut toward zero: 300 points with
		// skill add 0.2 and buff delta 0.1 give (int)(300*1.2*1.1) = 396.
		score += (int)(num * (1f + Player.Instance.GetSkillAdd(Skill.SCOREPOWER)) * (1f + PlayerTool.GetBuffDelta(Skill.SCOREPOWER)));
		InGameUI.Instance.UpdateScore(score);
		VictoryController.Instance.OnScoreChanged(score);
		Messenger.Broadcast("ScoreAdded");
		if (LevelMgr.Instance.IsEndlessLevel()) ShowNextFriend();
	}

	// 无尽模式: 好友框显示下一个要超过的好友, 全都超过了就收起
	private void ShowNextFriend() {
		PlayerProto.PlayerFriendScoreMsg next = null;
		foreach (PlayerProto.PlayerFriendScoreMsg f in (List<PlayerProto.PlayerFriendScoreMsg>)RankInfoMgr.playerFriendsInfo.PlayerFriendList) {
			// Picks the lowest score still above the player's own and skips the player: with
			// friends at 500, 800 and 1200 and a score of 600, next is the 800 friend.
			if (f.player_id != Player.Instance.Id && f.score > score && (next == null || f.score < next.score)) next = f;
		}
		InGameUI.Instance.SetBest(next == null);
		if (next == null) InGameUI.Instance.ShowFriend(false);
		else InGameUI.Instance.ShowFriend(next.score, next.name, next.player_id);
	}

	// 一次消除: 非电击的消除算一次连消; 按个数与连消计分, 给炮台充能, 可能掉落技能水晶
	public void OnRemoved(int count, Vector3 pos, List<Monster> removed, bool isElectric, float scoreMult = 1f) {
		if (!isElectric) {
			combo++;
			Messenger<int>.Broadcast("OnComboed", combo);
			VictoryController.Instance.OnComboChanged(combo);
		}
		// For normal hits the combo already includes this removal. An electric hit at combo 0
		// still scores as combo 1. Example: 4 monsters at combo 3 give 4*100*3 = 1200 before
		// AddScore's multipliers.
		AddScore((int)(count * 100 * Mathf.Max(combo, 1) * scoreMult));
		ShootPoint.Instance.AddSkillProg(count * 10 * (1f + Player.Instance.GetSkillAdd((Skill)11)));
		// The int Random.Range excludes 100, so the drop chance in percent is baseSkillProb +
		// 10*combo: base 5 at combo 3 gives 35%, and 100 or more always drops. Tutorial levels
		// never drop.
		if (!LevelMgr.Instance.IsTutorialLevel() && Random.Range(0, 100) < baseSkillProb + 10 * combo) {
			List<int> skills = UtilAlgorithm.GetCurStage().GetFreeSkillList();
			// Falls back to ERASE when the stage lists no free skills.
			Skill skill = skills.Count > 0 ? (Skill)skills[Random.Range(0, skills.Count)] : Skill.ERASE;
			SkillBonusMgr.Instance.CreateBonusAt(Vector3.Lerp(pos, ShootPoint.Instance.transform.position, 0.5f), skill);
		}
	}

	public void ResetCombo() { combo = 0; }

	public void RecordTask(TaskEnum t) {
		string key = t.ToString();
		// The first record of a task stores 1, and each later one adds 1, keyed by the enum's
		// name.
		taskDic[key] = (taskDic.ContainsKey(key) ? taskDic[key] : 0) + 1;
	}

	/// <summary>
	/// Hands out the live dictionary, not a copy.
	/// </summary>
	public Dictionary<string, int> GetTaskDic() { return taskDic; }

	// 结算: 链头离终点越远奖励越多, 然后定星并胜利
	public void ShowEndScore(float lastStep) {
		// Gives 10 per unit of path left: length 1000 and last step 640 give 3600 before the
		// multipliers, and a step past the end gives 0.
		AddScore((int)Mathf.Max(0f, LevelMgr.Instance.GetPathLength() - lastStep) * 10);
		Messenger.Broadcast("ConditionStar");
		MonsterListMgr.Instance.OnGameWin();
	}

	public void ChangeBaseSkillProb(int prob) { baseSkillProb = prob; }
}
