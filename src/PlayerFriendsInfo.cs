/// <summary>
/// One page of friend scores with its page number and total pages, filled by LoadPlayerFriends.
/// </summary>
public class PlayerFriendsInfo {
	public object PlayerFriendList { get; set; }
	public int PlayerFriendPageNum { get; set; }
	public int PlayerFriendTotalPage { get; set; }
}
