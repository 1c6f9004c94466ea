/// <summary>
/// Holds one gold amount in a settable Gold property.
/// </summary>
public class GoldStage {
	public int Gold { get; set; }
}
