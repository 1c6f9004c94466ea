/// <summary>
/// Groups command names as public static strings, each value spelled the same as its field. They
/// cover authentication and login, buying goods and cannons, cannon upgrades, player, friend, mail,
/// reward, rank and over-score queries, game start and end, lives, friend requests, item use,
/// finishing the newcomer guide, and a heartbeat.
/// </summary>
public class Command {
	public static string AUTH = "AUTH";
	public static string LOGIN = "LOGIN";
	public static string BUYGOODS = "BUYGOODS";
	public static string BUYCANNON = "BUYCANNON";
	public static string UPGRADECANNON = "UPGRADECANNON";
	public static string QUERYPLAYER = "QUERYPLAYER";
	public static string QUERYFRIENDS = "QUERYFRIENDS";
	public static string STARTGAME = "STARTGAME";
	public static string ENDGAME = "ENDGAME";
	public static string SENDLIVE = "SENDLIVE";
	public static string SENDADDFRIEND = "SENDADDFRIEND";
	public static string QUERYMAIL = "QUERYMAIL";
	public static string RECEIVEMAIL = "RECEIVEMAIL";
	public static string REFUSEMAIL = "REFUSEMAIL";
	public static string QUERYREWARD = "QUERYREWARD";
	public static string RECEIVEREWARD = "RECEIVEREWARD";
	public static string RECEIVEDAILYREWARD = "RECEIVEDAILYREWARD";
	public static string QUERYRANK = "QUERYRANK";
	public static string RECEIVERANKREWARD = "RECEIVERANKREWARD";
	public static string USEITEM = "USEITEM";
	public static string DONENEWERGUIDE = "DONENEWERGUIDE";
	public static string QUERYOVERSCORE = "QUERYOVERSCORE";
	public static string HEARTBEAT = "HEARTBEAT";
}
