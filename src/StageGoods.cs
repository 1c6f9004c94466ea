/// <summary>
/// Table entry that names one goods by its Id.
/// </summary>
public class StageGoods {
	public int Id { get; set; }
}
