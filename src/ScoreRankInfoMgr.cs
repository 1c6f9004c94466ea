/// <summary>
/// Static holder of rank data, typed object, so readers must cast it.
/// </summary>
public static class ScoreRankInfoMgr {
	public static object playerRankInfos;
}
