/// <summary>
/// Wave table row. GetFireElement returns the characters of FireElementList as single digits in
/// turn and wraps around: "312" yields 3, 1, 2, 3. Clear restarts at the first.
/// </summary>
public class SpecialWave {
	public int Id { get; set; }
	public string ElementSeq { get; set; }
	public string BuffList { get; set; }
	public string FireElementList { get; set; }

	private int fireCursor;

	public void Clear() {
		fireCursor = 0;
	}

	public int GetFireElement() {
		return int.Parse(FireElementList[fireCursor++ % FireElementList.Length] + string.Empty);
	}
}
