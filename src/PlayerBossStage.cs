/// <summary>
/// Star and score record; PlayerStage extends it with ids and gold.
/// </summary>
public class PlayerBossStage {
	public int Star { get; set; }
	public int Score { get; set; }
}
