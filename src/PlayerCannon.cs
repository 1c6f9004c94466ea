/// <summary>
/// Owned cannon. Refresh sets both Id and CannonId to the server's cannon_id.
/// </summary>
public class PlayerCannon {
	public int Id { get; set; }
	public int CannonId { get; set; }
	public int Level { get; set; }
}
