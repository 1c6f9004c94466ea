/// <summary>
/// Holds one static PlayerFriendsInfo for shared access.
/// </summary>
public static class RankInfoMgr {
	public static PlayerFriendsInfo playerFriendsInfo;
}
