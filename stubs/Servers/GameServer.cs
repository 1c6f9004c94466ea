// Stand-in for the game's login server and game server: the game's protocol over TCP on 127.0.0.1 (frames of a
// length-prefixed SocketProto.DataPackage: command name + protobuf body; every answer a ResponseMsg), each player's
// record kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using PlayerProto;
using ProtoBuf;
using RequestMsgProto;
using ResponseMsgProto;
using SocketProto;

/// <summary>
/// Opens the login listener on the given port, or on a free port written back into ResourcesMgr's
/// ServerPort if that one is taken, then a game listener on a free port; each accepted client gets
/// its own background thread. Serve reads length-prefixed DataPackage frames until the stream ends,
/// runs Handle under a lock on the shared records dictionary, and answers each frame with a
/// ResponseMsg under the same command name, whose ret holds a ResponseException's code or 1 for any
/// other error; a LOGIN answer is followed by an empty LOADFRIENDS frame. Records live only in
/// memory, keyed by auth id, and LOGIN binds the connection's player, so commands sent before it
/// run with a null player.
/// </summary>
public static class GameServer
{
    static readonly Dictionary<string, PlayerMsg> records = new Dictionary<string, PlayerMsg>();
    static int gamePort;

    public static void Start(int loginPort)
    {
        try { Listen(loginPort); }
        catch (SocketException) { ResourcesMgr.Instance.ServerPort = Listen(0); } // another run holds the setting's port
        gamePort = Listen(0);
    }

    static int Listen(int port)
    {
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        new Thread(() => { while (true) { var c = listener.AcceptTcpClient(); new Thread(() => Serve(c)) { IsBackground = true }.Start(); } }) { IsBackground = true }.Start();
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    static void Serve(TcpClient client)
    {
        var stream = client.GetStream();
        PlayerMsg player = null;
        try
        {
            DataPackage p;
            while ((p = Serializer.DeserializeWithLengthPrefix<DataPackage>(stream, PrefixStyle.Base128)) != null)
            {
                var answer = new ResponseMsg();
                try { lock (records) answer.data = ProtobufUtility.SerializeProtobuf(Handle(p.name, p.bytes ?? new byte[0], ref player)); }
                catch (Exception e) { answer.ret = (e as ResponseException)?.code ?? 1; answer.ret_msg = e.Message; }
                Send(stream, p.name, answer);
                if (p.name == Command.LOGIN) Send(stream, "LOADFRIENDS", new ResponseMsg());
            }
        }
        catch (Exception) { } // the client went away
        client.Close();
    }

    static void Send(Stream stream, string name, ResponseMsg msg) =>
        Serializer.SerializeWithLengthPrefix(stream, new DataPackage { name = name, bytes = ProtobufUtility.SerializeProtobuf(msg) }, PrefixStyle.Base128);

    static T Read<T>(byte[] body) => ProtobufUtility.DeserializeProtobuf<T>(body);

    static object Handle(string command, byte[] body, ref PlayerMsg player)
    {
        switch (command)
        {
            case "AUTH":
                var auth = Read<RequestAuthCmd>(body);
                string id = auth.platform_id ?? "guest-" + auth.device_id;
                return new ResponseAuthCmd
                {
                    auth_succ = auth.platform_id == null || auth.access_token == "at-" + auth.platform_id, // the sign-in stand-in's token
                    auth = id, gameserver_ip = "127.0.0.1", gameserver_port = gamePort,
                    need_sync = auth.platform_id != null && !records.ContainsKey(id) && records.ContainsKey("guest-" + auth.device_id),
                };
            case "LOGIN":
                var login = Read<RequestLoginCmd>(body);
                if (!records.TryGetValue(login.auth, out player))
                {
                    player = login.syn_data ? Serializer.DeepClone(records["guest-" + login.device_id]) : NewPlayer();
                    player.player_id = player.name = login.auth;
                    records[login.auth] = player;
                }
                return player;
            case "BUYGOODS":
                var goods = ResourcesMgr.Instance.GetGoods(Read<RequestIdCmd>(body).id);
                Pay(player, goods.PaymentType, goods.Price);
                // The answer names the goods' item (a gift pack's id: ItemGiftInfoMgr opens it); a pack grants its contents.
                var bought = new ResponseBuyGoodsCmd { player = player };
                bought.items.Add(new PlayerItemMsg { item_id = goods.ItemId, amount = goods.Amount });
                var items = goods.ItemType == ItemType.ItemGift || goods.ItemType == ItemType.SpecialItemGift
                    ? ResourcesMgr.Instance.GetItemGiftByItemId(goods.ItemId).ItemIdDic : new Dictionary<int, int> { [goods.ItemId] = goods.Amount };
                foreach (var i in items) Grant(player, i.Key, i.Value);
                return bought;
            case "UPGRADECANNON":
                var cannon = player.playerCannonMsgs.First(c => c.cannon_id == Read<RequestIdCmd>(body).id);
                Pay(player, PaymentType.Gold, ResourcesMgr.Instance.CannonList.First(c => c.Id == cannon.cannon_id).GetCannonLevels()[cannon.level + 1].Gold);
                cannon.level++;
                return player;
            case "STARTGAME":
                if (player.live <= 0) throw new ResponseException(3, "体力不足");
                player.live--;
                return player;
            case "ENDGAME":
                return EndGame(player, Read<RequestStageCmd>(body));
            case "USEITEM":
                var use = Read<RequestIdCmd>(body);
                var item = player.playerItemMsgs.FirstOrDefault(x => x.item_id == use.id);
                if (item == null || item.amount < use.amount) throw new ResponseException(4, "道具不足");
                item.amount -= use.amount;
                return player;
            case "DONENEWERGUIDE":
                player.guide_done = true;
                return player;
            case "QUERYRANK":
            case "QUERYFRIENDS":
                var q = Read<RequestQueryFriendsCmd>(body);
                var all = records.Values.OrderByDescending(r => r.max_score).Select((r, i) => new PlayerFriendScoreMsg { name = r.name, score = r.max_score, rank = i + 1, player_id = r.player_id }).ToList();
                int size = q.page_size > 0 ? q.page_size : all.Count + 1;
                var list = new ResponseScoreListCmd { page = q.page, total_page = (all.Count + size - 1) / size };
                list.player_friend_score_msgs.AddRange(all.Skip(Math.Max(q.page - 1, 0) * size).Take(size));
                return list;
            default: // HEARTBEAT
                return new ResponseMsg();
        }
    }

    static PlayerMsg NewPlayer()
    {
        var p = new PlayerMsg { level = 1, gold = 2000, live = 5, max_chapter_id = 1, cur_cannonId = 1 };
        p.playerCannonMsgs.Add(new PlayerCannonMsg { cannon_id = 1, level = 1 });
        // The daily reward to receive next (the first day's) and whether it can be received now.
        p.daily_reward_id = 1;
        p.can_get_daily_reward = true;
        return p;
    }

    static void Pay(PlayerMsg p, PaymentType type, int price)
    {
        if (type == PaymentType.Gold && p.gold < price) throw new ResponseException(1, "金币不足");
        if (type == PaymentType.Diamond && p.diamond < price) throw new ResponseException(2, "钻石不足");
        if (type == PaymentType.Gold) p.gold -= price;
        if (type == PaymentType.Diamond) p.diamond -= price;
    }

    /// <summary>Items 1, 2 and 3 are gold, diamonds and lives; a cannon's item gives the cannon.</summary>
    static void Grant(PlayerMsg p, int itemId, int count)
    {
        int cannonId = ResourcesMgr.Instance.GetItem(itemId).CannonId;
        if (itemId == 1) p.gold += count;
        else if (itemId == 2) p.diamond += count;
        else if (itemId == 3) p.live += count;
        else if (cannonId > 0) { if (!p.playerCannonMsgs.Any(c => c.cannon_id == cannonId)) p.playerCannonMsgs.Add(new PlayerCannonMsg { cannon_id = cannonId, level = 1 }); }
        else
        {
            var item = p.playerItemMsgs.FirstOrDefault(x => x.item_id == itemId);
            if (item == null) p.playerItemMsgs.Add(item = new PlayerItemMsg { item_id = itemId });
            item.amount += count;
        }
    }

    static ResponseEndGameCmd EndGame(PlayerMsg p, RequestStageCmd r)
    {
        var res = new ResponseEndGameCmd
        {
            player = p, gold = r.gold, add_exp = r.score / 100,
            is_historymaxscore = r.score > p.max_score, is_weekmaxscore = r.score > p.score,
        };
        p.max_score = Math.Max(p.max_score, r.score);
        p.score = Math.Max(p.score, r.score);
        p.gold += r.gold + r.stage_gold;
        if (r.star == 3 && p.live < Player.Instance.MaxLiveAmount) p.live++; // the life the result panel shows
        for (p.exp += res.add_exp; p.exp >= ResourcesMgr.Instance.GetLevelExp(p.level); p.level++)
        {
            p.exp -= ResourcesMgr.Instance.GetLevelExp(p.level);
            foreach (var reward in ResourcesMgr.Instance.GetLevel(p.level).Reward) Grant(p, reward.Key, reward.Value);
        }
        if (r.chapter_id == -1) return res; // lost or endless: no stage record
        var stage = p.playerStageMsgs.FirstOrDefault(s => s.stage_id == r.stage_id);
        if (stage == null) p.playerStageMsgs.Add(stage = new PlayerStageMsg { stage_id = r.stage_id, chapter_id = r.chapter_id });
        stage.star = Math.Max(stage.star, r.star);
        stage.score = Math.Max(stage.score, r.score);
        stage.gold += r.stage_gold;
        if (r.stage_id > 10000) p.max_chapter_id = Math.Max(p.max_chapter_id, r.stage_id - 10000 + 1);
        else p.max_stage_id = Math.Max(p.max_stage_id, r.stage_id);
        foreach (var other in records.Values.Where(o => o != p))
        {
            var s = other.playerStageMsgs.FirstOrDefault(x => x.stage_id == r.stage_id);
            if (s != null && s.score < r.score) res.player_friend_score_msgs.Add(new PlayerFriendScoreMsg { name = other.name, score = s.score, player_id = other.player_id });
        }
        return res;
    }
}
