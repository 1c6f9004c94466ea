/*
 * Data for one cannon level; JsonInclude fills the private skill dictionary, which
 * GetSkillValueDic returns directly.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

public class CannonLevel {
	//升到本级的价格
	public int Gold { get; set; }
	//技能编号 -> 数值，首个为飞船技能
	[JsonInclude] private Dictionary<int, float> SkillValues;

	public IDictionary<int, float> GetSkillValueDic() {
		return SkillValues;
	}
}
