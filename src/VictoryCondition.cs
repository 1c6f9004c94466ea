/// <summary>
/// Table row for one stage goal; Stage.HasCondition matches on VictoryConditionId.
/// </summary>
public class VictoryCondition {
	public int VictoryConditionId { get; set; }
	public float Value1 { get; set; }
	public float Value2 { get; set; }
	public string Description { get; set; }
}
