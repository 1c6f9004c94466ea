using System.Collections.Generic;

public class Level {
	//升到下一级所需经验
	public int Exp { get; set; }
	//1 金币, 2 钻石, 3 体力
	public IDictionary<int, int> Reward { get; set; }
	public float ScoreAddition { get; set; }
}
