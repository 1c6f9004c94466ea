/*
 * Protobuf request bodies the client sends. Each field's ProtoMember number, not its name or its
 * order, sets its tag on the wire, so changing a number breaks messages already understood by the
 * other side.
 */
using ProtoBuf;

namespace RequestMsgProto {
	[ProtoContract] public class RequestAuthCmd {
		[ProtoMember(1)] public string platform_id;
		[ProtoMember(2)] public string access_token;
		[ProtoMember(3)] public string device_id;
	}

	[ProtoContract] public class RequestLoginCmd {
		[ProtoMember(1)] public string auth;
		[ProtoMember(2)] public bool syn_data;
		[ProtoMember(3)] public string device_id;
	}

	// BUYGOODS (商品), UPGRADECANNON (飞船), USEITEM (道具) 的编号和数量
	[ProtoContract] public class RequestIdCmd {
		[ProtoMember(1)] public int id;
		[ProtoMember(2)] public int amount;
	}

	[ProtoContract] public class RequestStageCmd {
		[ProtoMember(1)] public int chapter_id;
		[ProtoMember(2)] public int stage_id;
		[ProtoMember(3)] public int star;
		[ProtoMember(4)] public int score;
		[ProtoMember(5)] public int gold;
		[ProtoMember(6)] public int stage_gold;
	}

	[ProtoContract] public class RequestQueryFriendsCmd {
		[ProtoMember(1)] public int type;
		[ProtoMember(2)] public int page;
		[ProtoMember(3)] public int page_size;
	}
}
