/*
 * Drives the login screen through a chain of network steps run by one NetThreadProcessor: connect
 * to the login server, authenticate, connect to the game server, then load the player's data. Each
 * step refills the processor's delegates and starts it. threadProcess does the blocking network
 * work, succProcess continues the chain, and the dialog delegates handle retry or cancel. Update
 * calls processor.Process every frame. The connect helpers return true only when already
 * connected; otherwise they start a connection whose success re-enters the same step.
 * responseAuthCmd carries the auth reply to later steps for the sync prompt and the game server
 * address.
 */
using System;
using UnityEngine;
using System.Threading;
using MiniJSON;
using PlayerProto;
using ResponseMsgProto;
using SocketProto;
public class LoginServer : MonoBehaviour {
	private ResponseAuthCmd responseAuthCmd;
	public UIInput input;
	public BoxCollider boxCollider;
	public Dialog dialog;
	public Dialog loginTipDialog;
	public Load load;
	public UIButton QQButton;
	public UIButton DeviceButton;
	/// <summary>
	/// Every step reuses this one processor, so each step must set all the delegates it relies on
	/// before OpenLoadAndStartThread. Any delegate it leaves unset keeps the previous step's value.
	/// </summary>
	private NetThreadProcessor processor = new NetThreadProcessor();
	private bool isSucc;
	private bool closeLoad;
	private ResponseException responseException;
	public LoginDialog loginDialog;
	public UILabel tipLabel;
	private String id;
	public EnterButton enterButton;
	public UILabel scaleLabel;
	private bool isNeedInvokeLogin;
	public UIButton moreGameButton;
    void Start()
    {
        Debug.Log("zuma LoginServer start");
        SoundMgr.Instance.LoadMusic("m3");
        SoundMgr.Instance.PlaySound("m3", true);
        Player player = Player.Instance;
        // In the Unity editor, test mode logs in with the typed account id and skips the platform
        // login and cash payment.
        if (Application.platform == RuntimePlatform.WindowsEditor
            || Application.platform == RuntimePlatform.OSXEditor)
        {
            player.testMode = true;
        }
        ResourcesMgr resourcesMgr = ResourcesMgr.Instance;
        LevelMgr levelMgr = LevelMgr.Instance;
        boxCollider.gameObject.SetActive(false);
        loginDialog.gameObject.SetActive(false);
        enterButton.gameObject.SetActive(true);
        responseAuthCmd = null;
        LevelMgr.Instance.logoutEnter = true;
        moreGameButton.gameObject.SetActive(false);
        Debug.Log("zuma LoginServer end");
    }
    void Update()
    {
        // The network steps only advance while this pumps the shared processor.
        processor.Process();
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ShowQuitDailog();
        }
    }

    /// <summary>
    /// 弹框提示玩家是否确定退出游戏。
    /// </summary>
    private void ShowQuitDailog()
    {
        dialog.Open("确定退出游戏吗?", delegate()
        {
            Application.Quit();
        });
    }
    //点击登录
    public void AndroidAutoAuth()
    {
        loginDialog.gameObject.SetActive(false);
        Player player = Player.Instance;
        // A stored non-blank platform id, an access token and a pay token, when the player is not
        // arriving from logout, let the saved session go straight to the server. Otherwise a
        // non-device login first asks the SDK after 0.5 s, and a device login connects directly.
        if (player.PlatformId != null && !player.PlatformId.Trim().Equals(string.Empty) && player.AccessToken != null
                    && player.PayToken != null && !LevelMgr.Instance.logoutEnter)
        {
            ConnectLoginServerAndAuth();
        }
        else
        {
            if (!player.useDevice)
            {
                Invoke("InvokeAndroidAuth", 0.5f);
            }
            else
            {
                ConnectLoginServerAndAuth();
            }
        }
    }
    //ios登录
    public void IOSAutoAuth()
    {
        loginDialog.gameObject.SetActive(false);
        Player player = Player.Instance;
        // Same as AndroidAutoAuth, but without the pay token check and with a 0.1 s delay.
        if (player.PlatformId != null && !player.PlatformId.Trim().Equals(string.Empty) && player.AccessToken != null && !LevelMgr.Instance.logoutEnter)
        {
            ConnectLoginServerAndAuth();
        }
        else
        {
            if (!player.useDevice)
            {
                Invoke("InvokeIOSAuth", 0.1f);
            }
            else
            {
                ConnectLoginServerAndAuth();
            }
        }
    }
    private void InvokeAndroidAuth()
    {
        try
        {
            // In test mode the manual login dialog appears instead of the SDK login. Any exception
            // from the login call is swallowed.
            if (Player.Instance.testMode)
            {
                loginDialog.gameObject.SetActive(true);
            }
            else
            {
                AndroidUtil.Login();
            }
        }
        catch (Exception)
        {
        }
    }

    private void InvokeIOSAuth()
    {
    }
    /// <summary>
    /// 连接登陆服务器并且验证
    /// </summary>
    public void ConnectLoginServerAndAuth()
    {
        // If the login server is not yet connected, ConnectLoginServer starts the connection. Its
        // success callback re-runs AndroidAutoAuth, which comes back here once connected.
        if (!ConnectLoginServer())
        {
            return;
        }
        tipLabel.gameObject.SetActive(true);
        processor.dialog = dialog;
        processor.load = load;
        tipLabel.gameObject.SetActive(true);
        boxCollider.gameObject.SetActive(false);
        QQButton.gameObject.SetActive(false);
        DeviceButton.gameObject.SetActive(false);
        processor.dialogProcess = delegate()
        {
        };
        processor.threadProcess = delegate()
        {
            Auth();
        };
        processor.succProcess = delegate()
        {
            // need_sync asks whether this device's guest progress should be merged into the
            // account. Accepting sets synData and deviceId and moves on to the game server.
            // Declining only clears synData and goes no further.
            if (responseAuthCmd.need_sync)
            {
                loginTipDialog.Open("检测到当前机器使用过游客帐号登录，且您QQ帐号未登录过游戏，继续登录会将游客游戏记录同步到您QQ帐号。", delegate()
                {
                    Player.Instance.synData = true;
                    Player.Instance.deviceId = SystemInfo.deviceUniqueIdentifier;
                    Debug.Log("zuma deviceId: " + Player.Instance.deviceId);
                    ConnectGameServerAndLogin();
                }, delegate()
                {
                     Player.Instance.synData = false;
                });
            }
            else
			{
                ConnectGameServerAndLogin();
            }
        };
        processor.OpenLoadAndStartThread();
    }

    /// <summary>
    /// 连接登陆服务器
    /// </summary>
    /// <returns></returns>
    private bool ConnectLoginServer()
	{
		NetworkCommunication network = NetworkCommunicationMgr.INSTANCE.GetNetworkCommunication (SERVER.LoginServer);
		if (network.IsConnect ()) {
			return true;
		}		
		processor.load = load;
		processor.dialog = dialog;
		// After a failed connection, the retry dialog calls ConnectLoginServer again and cancel
		// hides the tip label. The network variants just forward to these two.
		processor.dialogProcess = delegate() {
			this.ConnectLoginServer ();
		};
		processor.dialogNetProcess = delegate() {
			processor.dialogProcess ();
		};	
		processor.dialogCancelProcess = delegate() {
			tipLabel.gameObject.SetActive(false);
		};
		processor.dialogNetCancelProcess = delegate() {
			processor.dialogCancelProcess ();
		};
		processor.threadProcess = delegate() {
			network.ConnectAndStartThread (ResourcesMgr.Instance.ServerIP, ResourcesMgr.Instance.ServerPort);
		};	
		// Re-enters the login flow from the top, which now finds the connection open and proceeds
		// to authentication.
		processor.succProcess = delegate() {
            AndroidAutoAuth();
        };
		processor.OpenLoadAndStartThread ();
		return false;
	}
	
	/// <summary>
	/// 验证
	/// </summary>
	private void Auth(){
		// The first _Auth call is outside the loop. While the server reports loading, the loop
		// sleeps one second and retries, incrementing tryNum. Starting at 1 with the limit 10,
		// that allows 10 retries, about 10 s.
		int tryNum = 1;
		Player player = Player.Instance;
		// Skips re-authentication when an earlier call already succeeded.
		if(responseAuthCmd != null && responseAuthCmd.auth_succ){
			return ;
		}
		// Test mode uses the typed text as id, platform id and name, with a fixed access token.
		if(player.testMode){
			String accountId = input.label.text;
			player.Id = accountId;
			player.PlatformId = accountId;
			player.Name = accountId;
			player.AccessToken = "test";
		}
		_Auth ();
		// A need_new_token reply sets isNeedInvokeLogin and returns without throwing, so the
		// processor's success callback still runs.
		if (responseAuthCmd.need_new_token) {
			isNeedInvokeLogin = true;
			return;
		}
		while((responseAuthCmd == null || responseAuthCmd.loading) && tryNum <= 10){
			if(responseAuthCmd == null){
				continue;
			}else{
				Thread.Sleep(1000);
				_Auth ();
				if (responseAuthCmd.need_new_token) {
					isNeedInvokeLogin = true;
					return;
				}
				tryNum ++;
			}
		}
		// A reply that is still not successful after the retries raises ResponseException 2001 and
		// also keeps it in responseException.
		if(!responseAuthCmd.auth_succ){
			throw responseException = new ResponseException(2001, string.Empty);
		}	
	}
	
	private void _Auth(){
		Player player = Player.Instance;
		responseAuthCmd = (ResponseAuthCmd)player.GetPlayerDao ().Auth (player);	
		if (responseAuthCmd.need_new_token) {
			return ;
		}
		// On success the auth ticket and the image and pay server addresses go onto the player,
		// and the login server connection is closed. The game server address stays in
		// responseAuthCmd for ConnectGameServer.
		if(responseAuthCmd.auth_succ){
			player.Auth = responseAuthCmd.auth;
			NetworkCommunicationMgr.INSTANCE.GetNetworkCommunication (SERVER.LoginServer).CloseConnectAndThread ();
			player.imgserverIp = responseAuthCmd.imgserver_ip;
			player.imgserverPort = responseAuthCmd.imgserver_port;
			player.payserverIp = responseAuthCmd.payserver_ip;
			player.payserverPort = responseAuthCmd.payserver_port;
		}
	}
	
	/// <summary>
	/// 连接游戏服务器并登陆游戏数据，如果连接成功则直接登陆。
	/// </summary>
	private void ConnectGameServerAndLogin(){
		if (!ConnectGameServer ()) {
			return;
		}
		processor.dialogProcess = delegate() {
		};
		processor.dialogCancelProcess = delegate() {
		};
		processor.dialogNetProcess = delegate() {
			processor.dialogProcess ();
		};	
		processor.dialogNetCancelProcess = delegate() {
			processor.dialogCancelProcess ();
		};
		processor.threadProcess = delegate() {
			this.Login ();
		};
		processor.succProcess = delegate() {
			this.succProcess();
		};
		processor.OpenLoadAndStartThread ();		
	}
	/// <summary>
	/// Mirrors ConnectLoginServer for the game server at the address from the auth reply. Its
	/// success callback re-enters ConnectGameServerAndLogin, which then runs Login.
	/// </summary>
	private bool ConnectGameServer(){
		NetworkCommunication network = NetworkCommunicationMgr.INSTANCE.GetNetworkCommunication (SERVER.GameServer);
		if (network.IsConnect ()) {
			return true;
		}		
		processor.load = load;
		processor.dialog = dialog;
		processor.dialogProcess = delegate() {
			ConnectGameServer();
		};
		processor.dialogCancelProcess = delegate() {
		};	
		processor.dialogNetProcess = delegate() {
			processor.dialogProcess ();
		};
		processor.dialogNetCancelProcess = delegate() {
			processor.dialogCancelProcess ();
		};
		processor.threadProcess = delegate() {
			network.ConnectAndStartThread(responseAuthCmd.gameserver_ip, responseAuthCmd.gameserver_port);
		};
		processor.succProcess = delegate() {
			ConnectGameServerAndLogin();
		};		
		processor.OpenLoadAndStartThread ();
		return false;
	}
	/// <summary>
	/// Runs after Login. When auth succeeded it swaps the login buttons for the enter button and
	/// scale label, and outside test mode it reports the account id and level to DCAccount.
	/// </summary>
	private void succProcess(){
		if(responseAuthCmd.auth_succ){
			loginDialog.gameObject.SetActive(false);
			tipLabel.gameObject.SetActive(false);
			scaleLabel.gameObject.SetActive(true);
			
			QQButton.gameObject.SetActive(false);
			DeviceButton.gameObject.SetActive(false);
			boxCollider.gameObject.SetActive(true);
			enterButton.gameObject.SetActive(true);
		}
		if(!Player.Instance.testMode){
			DCAccount.login(Player.Instance.Id);
			DCAccount.setLevel(Player.Instance.Level);
		}
	}
	private void Login(){
		Player player = Player.Instance;
        // player.Init makes the full profile copy happen once; later calls go straight to the rank
        // and friend queries.
        if(!player.Init){

			PlayerMsg playerMsg = (PlayerMsg)player.GetPlayerDao().Login(player);
				
				
			player.Id = playerMsg.player_id;
			player.Name = playerMsg.name;
			player.Exp = playerMsg.exp;
			player.AddLive(playerMsg.live);
			player.Level = playerMsg.level;
			player.CurCannonId = playerMsg.cur_cannonId;
			player.Diamond = playerMsg.diamond;
			player.Gold = playerMsg.gold;
            player.LiveUpdateTime = DateUtil.ConvertServerTimeToDateTime(playerMsg.live_time);
			player.MaxScore = playerMsg.max_score;
			player.DailyScore = playerMsg.daily_score;
			player.Score = playerMsg.score;

			player.CurCannonId = playerMsg.cur_cannonId;
			player.OpenLiveSend = playerMsg.open_live_send;
			player.DailyRewardId = playerMsg.daily_reward_id;
			player.GoldMedal = playerMsg.gold_medal;
			player.SilverMedal = playerMsg.silver_medal;
			player.CuMedal = playerMsg.cu_medal;

			player.DailyRewardTime = DateUtil.ConvertServerTimeToDateTime (playerMsg.daily_reward_time);		
			player.WeekRankRewardTime = DateUtil.ConvertServerTimeToDateTime (playerMsg.week_rank_reward_time);
			player.GuideDone = playerMsg.guide_done;
			player.canGetDailyReward = playerMsg.can_get_daily_reward;
			player.RegisterTime =  DateUtil.ConvertServerTimeToDateTime (playerMsg.register_time);
			foreach (PlayerCannonMsg playerCannonMsg in playerMsg.playerCannonMsgs)
            {
                PlayerCannon playerCannon = new PlayerCannon();
                playerCannon.Id = playerCannonMsg.cannon_id;
                playerCannon.CannonId = playerCannonMsg.cannon_id;
                playerCannon.Level = playerCannonMsg.level;
                player.PlayerCannonList.Add(playerCannon);
            }
            player.updateMailCount = true;
            player.updateTaskCount = true;
            player.needRefreshReward = true;
            // Skills and items are cleared before the items are reloaded from the message.
            player.ClearSkills();
            player.ClearPlayerItems();
			player.MaxChapterId = playerMsg.max_chapter_id;
			player.MaxStageId = playerMsg.max_stage_id;
			foreach (PlayerItemMsg playerItemMsg in playerMsg.playerItemMsgs) {
				player.SetPlayerItem(playerItemMsg.item_id, playerItemMsg.amount); 
			}
			foreach (PlayerTaskMsg playerTaskMsg in playerMsg.playerTaskMsgs) {
				PlayerTask playerTask = new PlayerTask ();
				playerTask.TaskId = playerTaskMsg.task_id;
                playerTask.Time = DateUtil.ConvertServerTimeToDateTime(playerTaskMsg.time);
                playerTask.Progress = playerTaskMsg.progress;
				playerTask.IsComplete = playerTaskMsg.is_complete;
				player.AddPlayerTask (playerTask);
			}
			foreach (PlayerStageMsg playerStageMsg in playerMsg.playerStageMsgs) {
				PlayerStage playerStage = new PlayerStage ();
				playerStage.StageId = playerStageMsg.stage_id;
				playerStage.ChapterId = playerStageMsg.chapter_id;
				playerStage.Star = playerStageMsg.star;
				player.AddPlayerStage (playerStage.ChapterId, playerStage);
			}
			// Init is set before the friend data check, so if that check throws, a retry skips the
			// profile copy and continues with ranks and friends.
			player.Init = true;
			
			
			// When the server has not preloaded friends, Login waits for a LOADFRIENDS push, with
			// 10000 as the timeout argument. A non-zero ret or a missing package throws, with the
			// retry dialog set to repeat ConnectGameServerAndLogin.
			if (!playerMsg.is_loaded_friends){
            DataPackage dataPackage = NetworkCommunicationMgr.INSTANCE.
                GetServerPushDataPackage("LOADFRIENDS",
                    10000);
            if (dataPackage != null)
			{
                    ResponseMsg responseMsg = ProtobufUtility.
                        DeserializeProtobuf<ResponseMsg>(dataPackage.bytes);
				if (responseMsg.ret != 0) {
					processor.dialogProcess = delegate() {
						ConnectGameServerAndLogin();
					};
					throw new ResponseException(responseMsg.ret, responseMsg.ret_msg);
				}
			} else {
				processor.dialogProcess = delegate() {
					ConnectGameServerAndLogin();
				};
				throw new ResponseException (2000, "好友信息加载失败，请重试！");
			}
			}
		}
			// Rank and friend data are cached in static managers and fetched only while they are
			// still null.
			if (ScoreRankInfoMgr.playerRankInfos == null) {
				ScoreRankInfoMgr.playerRankInfos = player.GetPlayerDao ().QueryRank (player);
			}
		// When friend info is absent it is loaded with the arguments 2, 1, 20. Its list and paging
		// fields are then replaced from a second query whose first argument is 1.
		if (RankInfoMgr.playerFriendsInfo == null || RankInfoMgr.playerFriendsInfo.PlayerFriendList == null) {
				if(RankInfoMgr.playerFriendsInfo == null){
					RankInfoMgr.playerFriendsInfo = player.GetPlayerDao().LoadPlayerFriends(player, 2, 1, 20, true);
				}
				PlayerFriendsInfo playerFriendsInfo = player.GetPlayerDao().LoadPlayerFriends(player, 1, 1, 20, true);
				RankInfoMgr.playerFriendsInfo.PlayerFriendList = playerFriendsInfo.PlayerFriendList;
				RankInfoMgr.playerFriendsInfo.PlayerFriendPageNum = playerFriendsInfo.PlayerFriendPageNum;
				RankInfoMgr.playerFriendsInfo.PlayerFriendTotalPage = playerFriendsInfo.PlayerFriendTotalPage;
			}	

		// The heartbeat starts only after all login data has loaded.
		HeartBeatThread.INSTANCE.Start ();
		Debug.Log ("Login succ");
	}
	
	//更多游戏
	public void MoreGame(){
		Application.OpenURL("http://www.play.cn");
	}
}
