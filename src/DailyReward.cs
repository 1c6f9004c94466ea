/// <summary>
/// Plain data for one daily reward: its cannon, images and amount.
/// </summary>
public class DailyReward {
	public int Id { get; set; }
	public int CannonId { get; set; }
	public string CannonImg { get; set; }
	public string Img { get; set; }
	public int Amount { get; set; }
}
