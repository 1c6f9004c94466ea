/*
 * Reads the game's configuration tables from JSON text assets under Resources/data and offers
 * lookups by id. The static initializer runs the constructor once, when the class is first
 * touched, and every table is read then. A missing asset or bad JSON therefore fails inside the
 * type initializer, which leaves the class unusable for the rest of the run.
 */
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

//配置表，首次使用时从 Resources/data 读入
public class ResourcesMgr {
	public static readonly ResourcesMgr Instance = new ResourcesMgr();

	public List<Cannon> CannonList;
	public List<Goods> GoodsList;
	public List<SpecialWave> SpecialWaveList;
	public List<DailyReward> DailyRewardList;
	public string ServerIP;
	public int ServerPort;
	public bool TestMode;

	private Dictionary<int, Item> itemDic;
	private Dictionary<int, ItemGift> itemGiftDic;
	//键为 "章节,关卡"
	private Dictionary<string, Stage> stageDic;
	private Dictionary<int, GoldStage> goldStageDic;
	private Dictionary<int, Chapter> chapterDic;
	private Dictionary<int, Level> levelDic;

	private ResourcesMgr() {
		CannonList = Load<List<Cannon>>("cannon");
		GoodsList = Load<List<Goods>>("goods");
		SpecialWaveList = Load<List<SpecialWave>>("specialwave");
		DailyRewardList = Load<List<DailyReward>>("dailyreward");
		itemDic = Load<Dictionary<int, Item>>("item");
		itemGiftDic = Load<Dictionary<int, ItemGift>>("itemgift");
		stageDic = Load<Dictionary<string, Stage>>("stage");
		goldStageDic = Load<Dictionary<int, GoldStage>>("goldstage");
		chapterDic = Load<Dictionary<int, Chapter>>("chapter");
		levelDic = Load<Dictionary<int, Level>>("level");
		// The setting table must hold ServerIP and a ServerPort that parses as an int; otherwise
		// the indexer throws KeyNotFoundException or int.Parse throws FormatException.
		Dictionary<string, string> setting = Load<Dictionary<string, string>>("setting");
		ServerIP = setting["ServerIP"];
		ServerPort = int.Parse(setting["ServerPort"]);
	}

	private static T Load<T>(string name) {
		// Resources.Load gives null when no asset exists at that path, and asset.text then throws
		// NullReferenceException.
		TextAsset asset = Resources.Load("data/" + name, typeof(TextAsset)) as TextAsset;
		// IncludeFields lets public fields, not only properties, take JSON values.
		return JsonSerializer.Deserialize<T>(asset.text, new JsonSerializerOptions { IncludeFields = true });
	}

	public List<Cannon> ShowCannonList {
		get { return CannonList; }
	}

	public Goods GetGoods(int goodsId) {
		// Linear search; gives the default value when no goods has that Id.
		return GoodsList.Find(g => g.Id == goodsId);
	}

	public Item GetItem(int itemId) {
		// Unknown ids throw KeyNotFoundException here, unlike GetGoldStage.
		return itemDic[itemId];
	}

	public ItemGift GetItemGiftByItemId(int itemId) {
		return itemGiftDic[itemId];
	}

	public Stage GetStage(int chapter, int level) {
		// The key joins the two numbers with a comma: chapter 2, level 5 looks up "2,5". An
		// unknown pair throws.
		return stageDic[chapter + "," + level];
	}

	public GoldStage GetGoldStage(int stageId) {
		GoldStage goldStage;
		// A missing id leaves goldStage at its default value, so this lookup never throws.
		goldStageDic.TryGetValue(stageId, out goldStage);
		return goldStage;
	}

	public Chapter GetChapter(int chapterId) {
		return chapterDic[chapterId];
	}

	public Level GetLevel(int playerLevel) {
		return levelDic[playerLevel];
	}

	public int GetLevelExp(int playerLevel) {
		return levelDic[playerLevel].Exp;
	}
}
