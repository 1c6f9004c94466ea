/*
 * Holds one spawn wave's settings and makes its random picks. Id, Speed and ElementNum are kept as
 * Coder-encoded strings and parsed back on each read. The Add methods fill weighted lists; each
 * Get method draws random.Next(100) and sums weights in list order until the draw falls under the
 * running sum, so order and totals decide outcomes. Clear resets per-spawn state before the next
 * draw.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Wave  {
	
	private string id;
	
	/// <summary>
	/// The setter stores Coder.Encoder of the decimal text; the getter runs int.Parse on whatever
	/// Coder.Decoder returns, so a non-integer result throws.
	/// </summary>
	public int Id {
		get {
			return int.Parse(Coder.Decoder(id));
		}
		set {
			id = Coder.Encoder(value+"");
		}
	}
	
	private string speed;
	public float Speed {
		get {
			return float.Parse(Coder.Decoder(speed));
		}
		set {
			speed = Coder.Encoder(value+"");
		}
	}
	
	private string elementNum;
	public int ElementNum {
		get {
			return int.Parse(Coder.Decoder(elementNum));
		}
		set {
			elementNum = Coder.Encoder(value+"");
		}
	}
	
	
	//可选的元素对象列表
	private List<string> elementList = new List<string>();

	/// <summary>
	/// The getter hands out the live list, so a caller's changes alter this wave; the setter swaps
	/// the reference.
	/// </summary>
	public List<string> ElementList {
		get {
			return elementList;
		}
		set {
			elementList = value;
		}
	}

	#region 出现时间相关
	//出现时间列表
	private List<AppearTime> appearTimeList = new List<AppearTime>();
	//后续出现加速度
	private float addTime;
	public float AddTime {
		get {
			return addTime;
		}
		set {
			addTime = value;
		}
	}

	//添加出现时间
	public void AddAppearTime(AppearTime appearTime){
		appearTimeList.Add(appearTime);
	}

	//获取出现时间，生成随机数并比较
	public int GetAppearTime(){
		int appearNum = random.Next(100);
		int time = 0;
		foreach (AppearTime appTime in appearTimeList) {
			time+=appTime.AppearProb;
			if(appearNum < time){
				return appTime.Time;
			}
		}

		return 0;
	}
	#endregion

	#region buff出现概率相关

	//buff出现概率列表
	private List<BuffProb> buffProbList = new List<BuffProb>();
	//buff出现概率
	private List<BuffAppearProb> buffAppearProbList = new List<BuffAppearProb>();
	//一定概率要出个buff
	private int buffAppearProb;
	private int buffTotalProb;

	public void AddBuffProb(BuffProb buffProb){
		buffProbList.Add(buffProb);
	}
	
	public void AddBuffAppearProb(BuffAppearProb buffAppearProb){
		buffAppearProbList.Add(buffAppearProb);
	}

	#endregion

	#region 相同对象出现概率
	private List<SameProb> sameProbList = new List<SameProb>();
	public void AddSameProb(SameProb sameProb){
		sameProbList.Add(sameProb);
	}
	#endregion

	#region 技能出现概率
	//技能概率列表
	private List<SkillProb> skillProbList = new List<SkillProb>();
	//技能抽取概率生成的数字
	private int skillProb;
	public void AddSkillProb(SkillProb skillProb){
		skillProbList.Add(skillProb);
	}
	#endregion

	#region buff出现规则
	//buff出现规则
	private List<BuffAppearRule> buffAppearRuleList = new List<BuffAppearRule>();
	public void AddBuffAppearRule(BuffAppearRule buffAppearRule){
		buffAppearRuleList.Add(buffAppearRule);
	}

	public List<BuffAppearRule> BuffAppearRuleList {
		get {
			return buffAppearRuleList;
		}
	}
	#endregion

	/// <summary>
	/// Shared by every Wave, so all waves draw from one sequence.
	/// </summary>
	private static System.Random random =new System.Random ();
	
	//每次对象从屏幕外生成以后，柜子要重新从这一波里进行一次随机
	public void Clear(){
		skillProb = 0;
		buffAppearProb = 0;
		buffTotalProb = 0;
	}


	//通过一些随机算法取到buff和技能等的id，因为现在只有id来驱动他们
	//buff首个生成概率
	public int GetBuffAppearProb(){
		int appearNum = random.Next (100);
		int sum = 0;
		foreach (BuffAppearProb buffAppProb in buffAppearProbList) {
			sum += buffAppProb.AppearProb;
			if(appearNum < sum){
				return buffAppProb.Prob;
			}
		}
		
		return 0;
	}
	//随机出一个buff的id
	public int GetBuffId(){
		int appearNum = random.Next (100);
		int sum = 0;
		foreach (BuffProb buffProb in buffProbList) {
			sum += buffProb.Prob;
			if(appearNum < sum){
				return buffProb.BuffId;
			}
		}
		return 0;
	}

	//随机出一个buff的数量
	public int GetBuffAppearNum(){
		
		int appearNum = random.Next(100);
		
		int sum =0;
		foreach (BuffAppearProb buffAppProb in buffAppearProbList) {
			sum +=buffAppProb.AppearProb;
			if(appearNum < sum){
				int randomNumOfPerBuff =0;
				if(buffAppProb.EndScope!=buffAppProb.StartScope){
					randomNumOfPerBuff = random.Next(buffAppProb.EndScope-buffAppProb.StartScope);
				}
				return buffAppProb.StartScope+ randomNumOfPerBuff;					
			}
		}
		return -1;
	}

	//随机获取一个相同对象
	public SameProb GetSameProb(){
		int appearNum = random.Next(100);

		int sum =0;
		foreach (SameProb same in sameProbList) {
			sum+= same.AppearProb;
			if(appearNum < sum){
				return same;
			}
		}
		return null;
	}

	//获取技能出现概率
	public int GetSkillProb(){
		
		// A nonzero skillProb is returned without a new draw until Clear resets it.
		if(skillProb != 0){
			return skillProb;
		}
		
		int appearNum = random.Next(100);
		
		int sum  = 0;
		foreach (SkillProb skillAppProb in skillProbList) {
			sum +=skillAppProb.AppearProb;
			if(appearNum <=sum){
			}
		}
		return 0;
	}
	//通过这些数取到的是他对应的个数
	//技能出现个数
	public int GetSkillAppearNum(){
		int appearNum = random.Next(100);
		
		int sum =0;
		foreach (SkillProb skillAppProb in skillProbList) {
			sum +=skillAppProb.AppearProb;
			if(appearNum < sum){
				int randomNumOfPerSkill =0;
				if(skillAppProb.EndScope!=skillAppProb.StartScope){
					randomNumOfPerSkill = random.Next(skillAppProb.EndScope-skillAppProb.StartScope);
				}
				return skillAppProb.StartScope+ randomNumOfPerSkill;					
			}
		}
		return -1;
	}
	
}
