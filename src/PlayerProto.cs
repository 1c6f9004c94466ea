/*
 * Declares protobuf-net contracts for player data from the game server: a full PlayerMsg with
 * nested cannon, item, task and stage lists, plus a friend score entry. PlayerDAO.Refresh applies
 * the gold, diamond, live, level, exp, max score and progress fields and the cannon, item and
 * stage lists. Other fields are decoded but not applied there.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace PlayerProto {
	/// <summary>
	/// ProtoMember numbers are the wire tags. Renaming a field keeps decoding intact, but changing
	/// a number breaks it against the server's data.
	/// </summary>
	[ProtoContract] public class PlayerMsg {
		[ProtoMember(1)] public string player_id;
		[ProtoMember(2)] public string name;
		[ProtoMember(3)] public int exp;
		[ProtoMember(4)] public int live;
		[ProtoMember(5)] public int level;
		[ProtoMember(6)] public int cur_cannonId;
		[ProtoMember(7)] public int diamond;
		[ProtoMember(8)] public int gold;
		[ProtoMember(9)] public int max_score;
		[ProtoMember(10)] public int daily_score;
		[ProtoMember(11)] public int score;
		[ProtoMember(12)] public bool open_live_send;
		[ProtoMember(13)] public int daily_reward_id;
		[ProtoMember(14)] public int gold_medal;
		[ProtoMember(15)] public int silver_medal;
		[ProtoMember(16)] public int cu_medal;
		[ProtoMember(17)] public bool guide_done;
		[ProtoMember(18)] public bool can_get_daily_reward;
		[ProtoMember(19)] public int max_chapter_id;
		[ProtoMember(20)] public int max_stage_id;
		[ProtoMember(21)] public bool is_loaded_friends;
		[ProtoMember(22)] public long live_time;
		[ProtoMember(23)] public long daily_reward_time;
		[ProtoMember(24)] public long week_rank_reward_time;
		[ProtoMember(25)] public long register_time;
		/// <summary>
		/// Initialised lists mean a message with no entries decodes to empty lists, so Refresh can
		/// loop without null checks.
		/// </summary>
		[ProtoMember(26)] public List<PlayerCannonMsg> playerCannonMsgs = new List<PlayerCannonMsg>();
		[ProtoMember(27)] public List<PlayerItemMsg> playerItemMsgs = new List<PlayerItemMsg>();
		[ProtoMember(28)] public List<PlayerTaskMsg> playerTaskMsgs = new List<PlayerTaskMsg>();
		[ProtoMember(29)] public List<PlayerStageMsg> playerStageMsgs = new List<PlayerStageMsg>();
	}

	[ProtoContract] public class PlayerCannonMsg {
		[ProtoMember(1)] public int cannon_id;
		[ProtoMember(2)] public int level;
	}

	[ProtoContract] public class PlayerItemMsg {
		[ProtoMember(1)] public int item_id;
		[ProtoMember(2)] public int amount;
	}

	[ProtoContract] public class PlayerTaskMsg {
		[ProtoMember(1)] public int task_id;
		[ProtoMember(2)] public long time;
		[ProtoMember(3)] public int progress;
		[ProtoMember(4)] public bool is_complete;
	}

	[ProtoContract] public class PlayerStageMsg {
		[ProtoMember(1)] public int stage_id;
		[ProtoMember(2)] public int chapter_id;
		[ProtoMember(3)] public int star;
		[ProtoMember(4)] public int score;
		[ProtoMember(5)] public int gold;
	}

	[ProtoContract] public class PlayerFriendScoreMsg {
		[ProtoMember(1)] public string name;
		[ProtoMember(2)] public int score;
		[ProtoMember(3)] public int rank;
		[ProtoMember(4)] public string player_id;
	}
}
