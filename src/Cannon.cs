/*
 * Cannon data read with System.Text.Json; JsonInclude lets the private Levels dictionary be
 * filled, and GetCannonLevels returns that same dictionary.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

public class Cannon {
	public int Id { get; set; }
	public int Order { get; set; }
	public int MaxLevel { get; set; }
	public string Name { get; set; }
	public string Description { get; set; }
	public string Img { get; set; }
	//等级 1..MaxLevel
	[JsonInclude] private Dictionary<int, CannonLevel> Levels;

	public IDictionary<int, CannonLevel> GetCannonLevels() {
		return Levels;
	}
}
