/*
 * Keeps one shared player record that PlayerDAO's network calls and main-thread scripts both read
 * and write. Scalar values are plain public fields. The stage, task, item and skill tables are
 * private, and every access locks the collection itself. Some values live only on the device: the
 * constructor reads them from PlayerPrefs, and LuckyTime and StarTime write back on each set. The
 * lists and current cannon are written only by SaveData. SetPlayerItem keeps item amounts and
 * in-game skill counts in step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//玩家数据，网络线程也会读写
public class Player {
	public static readonly Player Instance = new Player();

	//身份与登录
	public string Id, Name, PlatformId, AccessToken, PayToken, Pf, PfKey, deviceId, Auth, GameId;
	public bool IsCache, useDevice, synData, Init, testMode;
	public string imgserverIp, payserverIp;
	public int imgserverPort, payserverPort;
	//属性
	public int Level, Exp, Gold, Diamond, Score, DailyScore, MaxScore, DailyRewardId, GoldMedal, SilverMedal, CuMedal, Live;
	public bool OpenLiveSend, GuideDone, canGetDailyReward, updateMailCount, updateTaskCount, needRefreshReward, needRefreshGold;
	public DateTime LiveUpdateTime, DailyRewardTime, WeekRankRewardTime, RegisterTime;
	//进度
	public int MaxChapterId, MaxStageId, LastLevel, LastLevelStar, PlayStageCount, CurChapter;
	public bool isMaxStage;
	public string LastSceneName;
	//飞船，0 即 1 号飞船
	public int CurCannonId;
	public List<PlayerCannon> PlayerCannonList = new List<PlayerCannon>();
	//明星礼包当天抽出的道具
	public List<int> RandomStarItemList;

	private DateTime luckyTime;
	private DateTime starTime;
	//已播放Boss飞行的章节
	private List<int> bossMoveIdList;
	private Dictionary<int, PlayerStage> stageDic = new Dictionary<int, PlayerStage>();
	private List<PlayerTask> taskList = new List<PlayerTask>();
	private Dictionary<int, PlayerItem> itemDic = new Dictionary<int, PlayerItem>();
	//局内技能数量
	private Dictionary<Skill, int> skillDic = new Dictionary<Skill, int>();
	private PlayerDAO playerDao = new PlayerDAO();

	//手机上保存的数据
	private Player() {
		luckyTime = LoadTime("LuckyTime");
		starTime = LoadTime("StarTime");
		RandomStarItemList = LoadList("RandomStarItemList");
		bossMoveIdList = LoadList("BossMoveIdList");
		CurCannonId = PlayerPrefs.GetInt("CurCannonId", 0);
	}

	private static DateTime LoadTime(string key) {
		// Prefixing "0" makes a missing or empty key parse as 0 ticks (DateTime.MinValue); "123"
		// becomes "0123", which is 123 ticks.
		return new DateTime(long.Parse("0" + PlayerPrefs.GetString(key)));
	}

	private static List<int> LoadList(string key) {
		// Empty entries are dropped, so "" gives an empty list and "3,,5" gives [3, 5]; a
		// non-numeric entry throws.
		string[] ids = PlayerPrefs.GetString(key).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
		return new List<int>(Array.ConvertAll(ids, int.Parse));
	}

	public void SaveData() {
		// Written as comma-separated ids, the format LoadList reads back.
		PlayerPrefs.SetString("RandomStarItemList", string.Join(",", RandomStarItemList));
		PlayerPrefs.SetString("BossMoveIdList", string.Join(",", bossMoveIdList));
		PlayerPrefs.SetInt("CurCannonId", CurCannonId);
	}

	public DateTime LuckyTime {
		get { return luckyTime; }
		// Saved immediately as tick-count text, which LoadTime parses.
		set { luckyTime = value; PlayerPrefs.SetString("LuckyTime", value.Ticks.ToString()); }
	}

	public DateTime StarTime {
		get { return starTime; }
		set { starTime = value; PlayerPrefs.SetString("StarTime", value.Ticks.ToString()); }
	}

	public PlayerDAO GetPlayerDao() {
		return playerDao;
	}

	public string PlayerId {
		get { return Id; }
	}

	public int GetGold() {
		return Gold;
	}

	public bool IsNewPlayer {
		get { return MaxStageId == 0; }
	}

	#region 体力
	public int MaxLiveAmount {
		// Fixed at 5; LiveInfos shows Live against it.
		get { return 5; }
	}

	public void AddLive(int amount) {
		Live += amount;
	}

	public void AddHealth(int delta) {
		Live += delta;
	}
	#endregion

	#region 关卡
	public List<int> GetBossMoveIdList() {
		return bossMoveIdList;
	}

	public int GetTotalStar() {
		int total = 0;
		lock (stageDic) {
			foreach (PlayerStage stage in stageDic.Values) {
				total += stage.Star;
			}
		}
		return total;
	}

	//没玩过返回null
	public PlayerStage GetPlayerStage(int stageId) {
		PlayerStage stage;
		// Null when the stage id has no record.
		lock (stageDic) stageDic.TryGetValue(stageId, out stage);
		return stage;
	}

	public PlayerStage GetPlayerStage(int chapterId, int stageId) {
		// The chapter is ignored, because stages are keyed by stage id alone.
		return GetPlayerStage(stageId);
	}

	//id 为 10000+章节
	public PlayerBossStage GetPlayerBossStage(int bossStageId) {
		// Boss records share stageDic; the result is a PlayerStage, which derives from
		// PlayerBossStage.
		return GetPlayerStage(bossStageId);
	}

	public void AddPlayerStage(int chapterId, PlayerStage stage) {
		// Replaces any earlier record with the same StageId; chapterId plays no part in the key.
		lock (stageDic) stageDic[stage.StageId] = stage;
	}

	public void AddPlayerTask(PlayerTask task) {
		lock (taskList) taskList.Add(task);
	}
	#endregion

	#region 飞船
	//未拥有返回null
	public PlayerCannon GetPlayerCannon(int cannonId) {
		lock (PlayerCannonList) return PlayerCannonList.Find(c => c.CannonId == cannonId);
	}

	public PlayerCannon GetCurPlayerCannon() {
		// Stored id 0 maps to cannon 1. The result is null if that cannon isn't owned.
		return GetPlayerCannon(CurCannonId == 0 ? 1 : CurCannonId);
	}

	public CannonLevel GetCurCannonLevelInfo() {
		PlayerCannon playerCannon = GetCurPlayerCannon();
		// Indexes the cannon's level list by the owned level, e.g. Level 2 takes the third entry.
		// An unowned current cannon leaves playerCannon null and this throws.
		return ResourcesMgr.Instance.CannonList.Find(c => c.Id == playerCannon.CannonId).GetCannonLevels()[playerCannon.Level];
	}

	//当前飞船对金币、积分的加成
	public float GetSkillAdd(Skill skill) {
		float value;
		// A skill missing from the table leaves value at 0.
		GetCurCannonLevelInfo().GetSkillValueDic().TryGetValue((int)skill, out value);
		return value;
	}
	#endregion

	#region 道具与技能
	public Dictionary<int, PlayerItem> GetPlayerItemDic() {
		// Returns the live table, not a copy; PlayerTool locks it while iterating.
		return itemDic;
	}

	//未拥有返回null
	public PlayerItem GetPlayerItem(int itemId) {
		PlayerItem item;
		lock (itemDic) itemDic.TryGetValue(itemId, out item);
		return item;
	}

	//道具数量都经这里改变，技能道具的局内数量随之改变
	public void SetPlayerItem(int itemId, int amount) {
		lock (itemDic) {
			// Monitor locks are re-entrant, so GetPlayerItem's own lock on itemDic succeeds here.
			PlayerItem item = GetPlayerItem(itemId);
			if (item == null) {
				item = new PlayerItem { ItemId = itemId };
				itemDic.Add(itemId, item);
			}
			item.Amount = amount;
		}
		// Runs after itemDic is released. A positive SkillId overwrites that skill's in-game count
		// with the new amount, e.g. amount 4 sets the count to 4.
		int skillId = ResourcesMgr.Instance.GetItem(itemId).SkillId;
		if (skillId > 0) {
			lock (skillDic) skillDic[(Skill)skillId] = amount;
		}
	}

	public void AddPlayerGameItem(int itemId, int count) {
		lock (itemDic) {
			// Holding itemDic across the read and SetPlayerItem keeps concurrent adds from losing
			// counts, e.g. amount 3 plus count 2 gives 5. A missing item counts from 0.
			PlayerItem item = GetPlayerItem(itemId);
			SetPlayerItem(itemId, (item == null ? 0 : item.Amount) + count);
		}
	}

	public int GetGameSkillNum(Skill skill) {
		int num;
		lock (skillDic) skillDic.TryGetValue(skill, out num);
		return num;
	}

	public void AddGameSkill(Skill skill, int delta) {
		// A missing skill starts from 0; GetGameSkillNum re-enters the same lock.
		lock (skillDic) skillDic[skill] = GetGameSkillNum(skill) + delta;
	}

	public void ClearSkills() {
		lock (skillDic) skillDic.Clear();
	}

	public void ClearPlayerItems() {
		lock (itemDic) itemDic.Clear();
	}
	#endregion
}
