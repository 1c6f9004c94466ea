/// <summary>
/// A plain data holder; Star is its only settable property.
/// </summary>
public class Chapter {
	//打开本章Boss所需星数
	public int Star { get; set; }
}
