/*
 * Wraps each server command as a blocking call: it serializes a protobuf request, waits on the
 * matching NetworkCommunication for the reply and unwraps it. Most calls then copy the returned
 * PlayerMsg into Player through Refresh, so gold, items, cannons and stages follow the server
 * after each action. Request can block up to 10 seconds and throws on failure. This matches
 * NetThreadProcessor's split: a ResponseException shows the server's message, and any other
 * exception a retry prompt.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PlayerProto;
using RequestMsgProto;
using ResponseMsgProto;
using SocketProto;

// 玩家数据的服务器命令, 在网络线程或主线程上调用; 服务器拒绝时抛出 ResponseException
public class PlayerDAO {
	/// <summary>
	/// Replies are matched only by command name, so the reply taken is the next package with that
	/// name.
	/// </summary>
	private T Request<T>(SERVER server, string command, object request) {
		NetworkCommunication network = NetworkCommunicationMgr.INSTANCE.GetNetworkCommunication(server);
		network.Send(command, ProtobufUtility.SerializeProtobuf(request));
		DataPackage dataPackage = network.Take(command, 10000);
		if (dataPackage == null) {
			// No reply within 10 seconds and a dropped connection both end here.
			throw new TimeoutException(command);
		}
		ResponseMsg responseMsg = ProtobufUtility.DeserializeProtobuf<ResponseMsg>(dataPackage.bytes);
		// A non-zero ret is a server refusal; the exception carries ret and ret_msg.
		if (responseMsg.ret != 0) {
			throw new ResponseException(responseMsg.ret, responseMsg.ret_msg);
		}
		// When data is null, DeserializeProtobuf decodes an empty stream and yields a default T.
		return ProtobufUtility.DeserializeProtobuf<T>(responseMsg.data);
	}

	// 用服务器返回的最新数据更新玩家
	private void Refresh(Player p, PlayerMsg msg) {
		p.Gold = msg.gold;
		p.Diamond = msg.diamond;
		p.Live = msg.live;
		p.Level = msg.level;
		p.Exp = msg.exp;
		p.MaxScore = msg.max_score;
		p.MaxChapterId = msg.max_chapter_id;
		p.MaxStageId = msg.max_stage_id;
		// Items, cannons and stages present in msg are updated or added; ones absent from msg stay
		// as they were.
		foreach (PlayerItemMsg item in msg.playerItemMsgs) {
			// Goes through SetPlayerItem so in-game skill counts follow the new amounts.
			p.SetPlayerItem(item.item_id, item.amount);
		}
		// Locks the list across lookup and add; GetPlayerCannon re-enters the same lock.
		lock (p.PlayerCannonList) {
			foreach (PlayerCannonMsg cannon in msg.playerCannonMsgs) {
				PlayerCannon playerCannon = p.GetPlayerCannon(cannon.cannon_id);
				if (playerCannon == null) {
					playerCannon = new PlayerCannon();
					playerCannon.Id = cannon.cannon_id;
					playerCannon.CannonId = cannon.cannon_id;
					p.PlayerCannonList.Add(playerCannon);
				}
				playerCannon.Level = cannon.level;
			}
		}
		foreach (PlayerStageMsg stage in msg.playerStageMsgs) {
			// A fresh record replaces any existing one with that stage id.
			PlayerStage playerStage = new PlayerStage();
			playerStage.StageId = stage.stage_id;
			playerStage.ChapterId = stage.chapter_id;
			playerStage.Star = stage.star;
			playerStage.Score = stage.score;
			playerStage.Gold = stage.gold;
			p.AddPlayerStage(stage.chapter_id, playerStage);
		}
	}

	public object Auth(Player p) {
		RequestAuthCmd request = new RequestAuthCmd();
		// With useDevice set, platform_id is sent as null and the request carries the token and
		// device id.
		request.platform_id = p.useDevice ? null : p.PlatformId;
		request.access_token = p.AccessToken;
		request.device_id = SystemInfo.deviceUniqueIdentifier;
		// Sent to the login server; the ResponseAuthCmd is returned unprocessed.
		return Request<ResponseAuthCmd>(SERVER.LoginServer, Command.AUTH, request);
	}

	public object Login(Player p) {
		RequestLoginCmd request = new RequestLoginCmd();
		request.auth = p.Auth;
		request.syn_data = p.synData;
		request.device_id = p.deviceId;
		// Returns the PlayerMsg without applying it to Player.
		return Request<PlayerMsg>(SERVER.GameServer, Command.LOGIN, request);
	}

	public object QueryRank(Player p) {
		// Sends an empty query request and returns only the score list.
		return Request<ResponseScoreListCmd>(SERVER.GameServer, Command.QUERYRANK, new RequestQueryFriendsCmd()).player_friend_score_msgs;
	}

	public PlayerFriendsInfo LoadPlayerFriends(Player p, int type, int page, int pageSize, bool flag) {
		RequestQueryFriendsCmd request = new RequestQueryFriendsCmd();
		request.type = type;
		request.page = page;
		request.page_size = pageSize;
		ResponseScoreListCmd response = Request<ResponseScoreListCmd>(SERVER.GameServer, Command.QUERYFRIENDS, request);
		PlayerFriendsInfo info = new PlayerFriendsInfo();
		info.PlayerFriendList = response.player_friend_score_msgs;
		info.PlayerFriendPageNum = response.page;
		info.PlayerFriendTotalPage = response.total_page;
		return info;
	}

	// 金币、钻石购买由服务器扣款; 人民币商品已付款, 服务器直接发放。返回 道具编号 -> 数量
	public Dictionary<int, int> BuyGoods(Player p, Goods goods) {
		RequestIdCmd request = new RequestIdCmd();
		request.id = goods.Id;
		ResponseBuyGoodsCmd response = Request<ResponseBuyGoodsCmd>(SERVER.GameServer, Command.BUYGOODS, request);
		Refresh(p, response.player);
		// Sets the flag GoldInfosScript polls, so the gold label redraws.
		p.needRefreshGold = true;
		Dictionary<int, int> items = new Dictionary<int, int>();
		foreach (PlayerItemMsg item in response.items) {
			// A repeated item_id keeps the last amount.
			items[item.item_id] = item.amount;
		}
		return items;
	}

	public PlayerCannon UpgradeCannon(Player p, PlayerCannon pc) {
		RequestIdCmd request = new RequestIdCmd();
		request.id = pc.CannonId;
		Refresh(p, Request<PlayerMsg>(SERVER.GameServer, Command.UPGRADECANNON, request));
		// Null if the reply didn't include this cannon and it wasn't owned before.
		return p.GetPlayerCannon(pc.CannonId);
	}

	public void StartGame(Player p, int chapter, int level) {
		RequestStageCmd request = new RequestStageCmd();
		request.chapter_id = chapter;
		request.stage_id = level;
		Refresh(p, Request<PlayerMsg>(SERVER.GameServer, Command.STARTGAME, request));
	}

	public object EndGame(Player p, Dictionary<string, object> args) {
		RequestStageCmd request = new RequestStageCmd();
		// args must hold all six keys or indexing throws KeyNotFoundException. Convert.ToInt32
		// accepts boxed numbers or numeric strings.
		request.chapter_id = Convert.ToInt32(args["chapterId"]);
		request.stage_id = Convert.ToInt32(args["stageId"]);
		request.star = Convert.ToInt32(args["star"]);
		request.score = Convert.ToInt32(args["score"]);
		request.gold = Convert.ToInt32(args["gold"]);
		request.stage_gold = Convert.ToInt32(args["stageGold"]);
		ResponseEndGameCmd response = Request<ResponseEndGameCmd>(SERVER.GameServer, Command.ENDGAME, request);
		Refresh(p, response.player);
		// Counted only after the server has accepted the result.
		p.PlayStageCount++;
		return response;
	}

	public void UseItem(Player p, int itemId, int count) {
		RequestIdCmd request = new RequestIdCmd();
		request.id = itemId;
		request.amount = count;
		Refresh(p, Request<PlayerMsg>(SERVER.GameServer, Command.USEITEM, request));
	}

	// 新手关打完, 服务器记下新手引导已完成
	public void DoneNewerGuide(Player p) {
		// Only GuideDone is taken from the reply; the other fields are not applied.
		p.GuideDone = Request<PlayerMsg>(SERVER.GameServer, Command.DONENEWERGUIDE, new RequestIdCmd()).guide_done;
	}

	// 飞船、礼包等本地数据存在手机上
	public void SaveData(Player p) {
		p.SaveData();
	}
}
