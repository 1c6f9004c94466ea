/// <summary>
/// Owned item count, keyed by ItemId in Player's item table.
/// </summary>
public class PlayerItem {
	public int ItemId { get; set; }
	public int Amount { get; set; }
}
