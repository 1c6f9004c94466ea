/*
 * Stage table row read by System.Text.Json. The private lists are filled through JsonInclude.
 * Waves works only for reading: its setter turns each raw WaveData into a Wave while the JSON is
 * read, and its getter returns null. The getters hand out the live lists, not copies.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

public class Stage {
	//表中一波的数据，读入后转成Wave
	private class WaveData {
		public int Id;
		public float Speed;
		public int ElementNum;
		public float AddTime;
		public List<string> ElementList = new List<string>();
		public List<AppearTime> AppearTimes = new List<AppearTime>();
		public List<SameProb> SameProbs = new List<SameProb>();
		public List<BuffProb> BuffProbs = new List<BuffProb>();
		public List<BuffAppearProb> BuffAppearProbs = new List<BuffAppearProb>();
		public List<BuffAppearRule> BuffAppearRules = new List<BuffAppearRule>();
		public List<SkillProb> SkillProbs = new List<SkillProb>();

		/// <summary>
		/// The scalar fields and ElementList are assigned directly, so Wave holds the same list
		/// object. The other lists go through Wave's Add methods one entry at a time, in table
		/// order.
		/// </summary>
		public Wave ToWave() {
			Wave wave = new Wave();
			wave.Id = Id;
			wave.Speed = Speed;
			wave.ElementNum = ElementNum;
			wave.AddTime = AddTime;
			wave.ElementList = ElementList;
			AppearTimes.ForEach(wave.AddAppearTime);
			SameProbs.ForEach(wave.AddSameProb);
			BuffProbs.ForEach(wave.AddBuffProb);
			BuffAppearProbs.ForEach(wave.AddBuffAppearProb);
			BuffAppearRules.ForEach(wave.AddBuffAppearRule);
			SkillProbs.ForEach(wave.AddSkillProb);
			return wave;
		}
	}

	//任务说明 "任务1|任务2"
	public string Description { get; set; }
	/// <summary>
	/// JsonInclude lets the private fields take values, so the table keys must match these names.
	/// </summary>
	[JsonInclude] private List<VictoryCondition> VictoryConditions = new List<VictoryCondition>();
	[JsonInclude] private List<StageGoods> Goods = new List<StageGoods>();
	[JsonInclude] private List<string> Elements = new List<string>();
	[JsonInclude] private List<int> FreeSkills = new List<int>();
	private List<Wave> waveList = new List<Wave>();
	[JsonInclude] private List<WaveData> Waves {
		get { return null; }
		// If the JSON has no Waves key, the setter never runs and waveList stays empty.
		set { waveList = value.ConvertAll(w => w.ToWave()); }
	}

	public List<VictoryCondition> GetVictoryConditionList() {
		return VictoryConditions;
	}

	public bool HasCondition(CONDITIONKIND kind) {
		// Compares the enum's integer value with each condition's table id.
		return VictoryConditions.Exists(c => c.VictoryConditionId == (int)kind);
	}

	public List<StageGoods> GetGoodsList() {
		return Goods;
	}

	public List<Wave> GetWaveList() {
		return waveList;
	}

	public List<string> GetElementList() {
		return Elements;
	}

	public List<int> GetFreeSkillList() {
		return FreeSkills;
	}
}
