/*
 * Protobuf response bodies the client receives. ResponseMsg wraps each reply, and its data bytes
 * hold one of the command messages below, serialized on its own. The reader must therefore know
 * from the command which type to decode. List fields start as empty lists, so a message with no
 * entries leaves them empty rather than null.
 */
using System.Collections.Generic;
using ProtoBuf;
using PlayerProto;

namespace ResponseMsgProto {
	// 每个应答和推送: ret 为 0 成功, 否则 ret_msg 为原因; data 为该命令的应答消息
	[ProtoContract] public class ResponseMsg {
		[ProtoMember(1)] public int ret;
		[ProtoMember(2)] public string ret_msg;
		[ProtoMember(3)] public byte[] data;
	}

	[ProtoContract] public class ResponseAuthCmd {
		[ProtoMember(1)] public bool auth_succ;
		[ProtoMember(2)] public bool need_sync;
		[ProtoMember(3)] public bool need_new_token;
		[ProtoMember(4)] public bool loading;
		[ProtoMember(5)] public string auth;
		/// <summary>
		/// Each server comes as an ip field and a port field; the pair share the same prefix.
		/// </summary>
		[ProtoMember(6)] public string imgserver_ip;
		[ProtoMember(7)] public string payserver_ip;
		[ProtoMember(8)] public string gameserver_ip;
		[ProtoMember(9)] public int imgserver_port;
		[ProtoMember(10)] public int payserver_port;
		[ProtoMember(11)] public int gameserver_port;
	}

	// BUYGOODS: 玩家最新数据和得到的道具
	[ProtoContract] public class ResponseBuyGoodsCmd {
		[ProtoMember(1)] public PlayerMsg player;
		[ProtoMember(2)] public List<PlayerItemMsg> items = new List<PlayerItemMsg>();
	}

	[ProtoContract] public class ResponseEndGameCmd {
		[ProtoMember(1)] public List<PlayerFriendScoreMsg> player_friend_score_msgs = new List<PlayerFriendScoreMsg>();
		[ProtoMember(2)] public int add_exp;
		[ProtoMember(3)] public bool is_historymaxscore;
		[ProtoMember(4)] public bool is_weekmaxscore;
		[ProtoMember(5)] public int gold;
		[ProtoMember(6)] public PlayerMsg player;
	}

	// QUERYRANK, QUERYFRIENDS
	[ProtoContract] public class ResponseScoreListCmd {
		[ProtoMember(1)] public List<PlayerFriendScoreMsg> player_friend_score_msgs = new List<PlayerFriendScoreMsg>();
		[ProtoMember(2)] public int page;
		[ProtoMember(3)] public int total_page;
	}
}
