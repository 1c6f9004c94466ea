// 环形特殊波的引导状态
public static class SpecialTutorial {
	/// <summary>
	/// Static fields keep their values across scene loads until assigned again.
	/// </summary>
	public static bool IsSpecialTutorial;
	public static int Step;
}
