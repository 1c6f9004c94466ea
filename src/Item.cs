/// <summary>
/// Static item data returned by ResourcesMgr.GetItem. A positive SkillId makes the item a skill
/// item in Player.
/// </summary>
public class Item {
	public string Name { get; set; }
	public string Description { get; set; }
	public string Img { get; set; }
	public int SkillId { get; set; }
	public int CannonId { get; set; }
}
