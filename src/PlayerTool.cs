/*
 * Static helpers that link Player's owned items to skills through ResourcesMgr item data.
 */
using System.Collections.Generic;

public static class PlayerTool {

	//道具带来的金币、积分加成，现无此类道具
	public static float GetBuffDelta(Skill skill) {
		return 0f;
	}

	public static float GetLevelScoreAdd(int playerLevel) {
		// Score addition taken from the level table for the given player level.
		return ResourcesMgr.Instance.GetLevel(playerLevel).ScoreAddition;
	}

	public static PlayerItem GetPlayerItemBySkill(Skill skill) {
		Dictionary<int, PlayerItem> itemDic = Player.Instance.GetPlayerItemDic();
		// Locks the live item table while scanning. Returns the first item whose SkillId matches,
		// or null if none does.
		lock (itemDic) {
			foreach (PlayerItem item in itemDic.Values) {
				if (ResourcesMgr.Instance.GetItem(item.ItemId).SkillId == (int)skill) {
					return item;
				}
			}
		}
		return null;
	}

	//局内用掉的技能道具记入道具数量
	public static void UseAllSkillItem() {
		Dictionary<int, PlayerItem> itemDic = Player.Instance.GetPlayerItemDic();
		lock (itemDic) {
			foreach (PlayerItem item in itemDic.Values) {
				int skillId = ResourcesMgr.Instance.GetItem(item.ItemId).SkillId;
				if (skillId > 0) {
					// Sets Amount directly to the in-game count, e.g. a skill count of 3 makes
					// Amount 3. It bypasses SetPlayerItem, so skillDic isn't touched.
					item.Amount = Player.Instance.GetGameSkillNum((Skill)skillId);
				}
			}
		}
	}
}
