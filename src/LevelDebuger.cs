// 调试用的关卡参数
public static class LevelDebuger {
	public static bool UseDebuger, NeedTiming, HasBoss;
	/// <summary>
	/// Only Speed has an initializer, 1. The other fields start at zero.
	/// </summary>
	public static float LimitTimeConfig, TimeDeltaConfig, FireCD, Speed = 1f;
	public static int FireCount;
	public static BOSSTYPE BossType;
	public static FIRETYPE FireType;
}
