/*
 * Runs the cannon selection screen around one field, choiceCannon. RefreshCannonModule pushes it
 * to the info, skill, dot and buy-button views and to the arrow buttons. The selection changes
 * through the arrow buttons, which scroll the panel by list index, and through drag-finished
 * events, which read the centred cannon back from CannonInfoMgr. ConfirmButton buys an unowned
 * cannon or upgrades an owned one through the player DAO, then broadcasts "RefreshCannonModule",
 * which this script also listens to. Close saves player data, and Update drains the network
 * processor each frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class CannonModuleScript : BaseModuleScript {
	
	public GameObject leftButton;
	public GameObject rightButton;

	public CannonChoicePoints cannonChoicePoints;		// 炮位置显示

	public CannonInfoMgr cannonInfoMgr;		// 炮的信息管理

	public CannonSkillInfo cannonSkillInfo;		// 炮的等级和技能信息

	public CannonBuyButton buyButton;			// 购买按钮显示

	public CannonInfo cannonInfo;		// 炮的显示信息

	public UIScrollView draggablePanel; // 炮可拖动的内容块

	public DiamondInfosScript diamondInfo;		// 钻石信息
	public GoldInfosScript goldInfo;		// 金币信息

	private Vector3 initPosition;		// 初始化位置
	
	private Cannon choiceCannon;		// 显示飞船

	// 确认框
	public Dialog dialog;
	public GameObject LevelUpAnim;

	public UIDragScrollView dragScroll;

	public UIPanel animPanel;
	public UIPanel cannonSpritePanel;
	public UIPanel uiPanel;

	public GoldItemMgr goldItemMgr;							// 金币商品的控制器

	public UISprite cannonBtnSprite;			// 飞船模式选择按钮上的图片

	/// <summary>
	/// isAnimation is true while a UISpriteAnimation is attached to LevelUpAnim; isLevelUp records
	/// whether the last confirm was an upgrade.
	/// </summary>
	private bool isAnimation = false;
	private bool isLevelUp = false;

	public NetThreadProcessor processor = new NetThreadProcessor();

	public override void Awake ()
	{
		dragScroll.enabled = true;
		base.Awake ();
	}

	void Start () {
		// 加载飞船声音
		SoundMgr.Instance.LoadSound ("t1");
		SoundMgr.Instance.LoadSound ("t2");
		SoundMgr.Instance.LoadSound ("t3");
		SoundMgr.Instance.LoadSound ("t4");

		initPosition = this.transform.localPosition;
		List<Cannon> cannonList = ResourcesMgr.Instance.CannonList;
		Player player = Player.Instance;
		// 当前飞船 (0 即 1 号) 先记下: 下面 RightButton 刷新时会把看到的已有飞船设为当前飞船
		int curCannonId = player.CurCannonId == 0 ? 1 : player.CurCannonId;
		// For each cannon listed before the current one, RightButton steps the panel on by one, so
		// the panel ends on the current cannon; if it is third in the list, two RightButton calls
		// run before the match refreshes the views.
		foreach (Cannon c in cannonList) {
			this.choiceCannon = c;
			if (curCannonId == c.Id) {
				PlayerCannon pc = player.GetCurPlayerCannon ();
				cannonInfo.Refresh(c);
				buyButton.Refresh(c, pc);
				cannonSkillInfo.Refresh(c, pc);
				cannonChoicePoints.ChoicePoint(this.choiceCannon.Order);
				break;
			} else {
				RightButton();
			}
		}
		// 拖动画面监听
		draggablePanel.onDragFinished = delegate() {
			cannonInfoMgr.Recenter ();
			this.choiceCannon = cannonInfoMgr.GetCurrentCannon ();
			RefreshCannonModule();
			CloseAllRoleSound();
		};

		SoundMgr.Instance.LoadSound ("levelup");

		// 监听全部的刷新机体界面
		Messenger.AddListener ("RefreshCannonModule", new Callback (RefreshCannonModule));
	}
	
	void OnDestroy () {
		// Removes the listener added in Start so later broadcasts do not reach this destroyed
		// object.
		Messenger.RemoveListener ("RefreshCannonModule", new Callback (RefreshCannonModule));
	}

	
	void Update () {
		processor.Process ();
	}

	private void PlayRoleSound()
	{
		RefreshCannonModule ();
		// Sound names are "t" plus the cannon Id, the same four names loaded in Start.
		SoundMgr.Instance.PlaySound ("t" + choiceCannon.Id, false);
	}

	public override void Open ()
	{
		this.gameObject.SetActive (true);
		this.transform.localPosition = Vector3.zero;
		dragScroll.enabled = true;

		animPanel.Refresh ();
		uiPanel.Refresh ();
		cannonSpritePanel.Refresh ();

		Invoke ("PlayRoleSound", 0.01f);
	}

	public override void Close ()
	{
		// Compares the button object's name, not its sprite name, with "btn_cannon_" plus the
		// current cannon Id, and sets the sprite only on a mismatch.
		if (!("btn_cannon_" + Player.Instance.CurCannonId).Equals(cannonBtnSprite.name)) {
			cannonBtnSprite.spriteName = "btn_cannon_" + Player.Instance.CurCannonId;
		}

		this.gameObject.SetActive (false);
		CloseAllRoleSound ();

		// 关闭的时候保存本地飞船的数据
		Player p = Player.Instance;
		// Saving here keeps any CurCannonId change made while browsing owned cannons.
		p.GetPlayerDao ().SaveData (p);
	}

	public void LeftButton () {
		List<Cannon> cannonList = ResourcesMgr.Instance.CannonList;
		// Counts the cannons ordered below the chosen one and steps back one, which gives the
		// previous cannon's index in a list sorted by Order; with orders 1,2,3,4 and 3 chosen, i
		// reaches 2, meets order 3, drops to 1, and the cannon of order 2 is chosen.
		if (choiceCannon.Order > cannonList [0].Order) {
			int i = 0;
			foreach (Cannon c in cannonList) {
				if (c.Order < choiceCannon.Order) {
					i++;
				} else {
					i--;
					break;
				}
			}
			// The scroll position is index / (count - 1), so index 1 of 4 cannons scrolls a third
			// of the way.
			draggablePanel.SetDragAmount((float)i / (cannonList.Count - 1), 1.0f, false);
			cannonInfoMgr.Recenter();
			choiceCannon = cannonList[i];	// 左键
			CloseAllRoleSound();
			SoundMgr.Instance.PlaySound("t" + (i + 1), false);
			RefreshCannonModule();
			CancelAnim();
		}
	}

	public void RightButton() {
		List<Cannon> cannonList = ResourcesMgr.Instance.CannonList;
		// Walks back from the end, lowering i for each cannon ordered after the chosen one, then
		// adds one at the first that is not; with orders 1,2,3,4 and 2 chosen, i goes 3 to 2 to 1,
		// meets order 2, becomes 2, and the cannon of order 3 is chosen.
		if (choiceCannon.Order < cannonList[cannonList.Count - 1].Order) {
			int i = cannonList.Count - 1;
			for (int j = i; j >= 0; j--) {
				if (cannonList[j].Order > choiceCannon.Order) {
					i--;
				} else {
					i++;
					break;
				}
			}
			draggablePanel.SetDragAmount((float)i / (cannonList.Count - 1), 1.0f, false);
			cannonInfoMgr.Recenter();
			choiceCannon = cannonList[i];	// 右键
			CloseAllRoleSound();
			SoundMgr.Instance.PlaySound("t" + (i + 1), false);
			RefreshCannonModule();
			CancelAnim();
		}
	}

	// 返回按钮: 回到进入飞船列表前的场景 (HouseButton 记下的)
	public void BackButton () {
		Application.LoadLevel (Player.Instance.LastSceneName);
	}

	// 关闭所有声音
	private void CloseAllRoleSound() {
		SoundMgr.Instance.StopSound ("t1");
		SoundMgr.Instance.StopSound ("t2");
		SoundMgr.Instance.StopSound ("t3");
		SoundMgr.Instance.StopSound ("t4");
	}

	public void ConfirmButton () {
		try {
			// 判断是否已经拥有本飞船
			Player player = Player.Instance;
			PlayerDAO playerDAO = player.GetPlayerDao ();
			PlayerCannon pCannon = player.GetPlayerCannon (choiceCannon.Id);
			if (pCannon == null) {
				// 购买飞船
				// 查找对应商品
				Goods goods = null;
				// Same goods lookup as CannonBuyButton: the first cannon-type goods whose item
				// carries the chosen cannon's Id.
				foreach (Goods g in ResourcesMgr.Instance.GoodsList) {
					Debug.Log(g.ItemType);
					if (g.ItemType == ItemType.Cannon) {
						Item item = ResourcesMgr.Instance.GetItem(g.ItemId);
						if (item.CannonId == choiceCannon.Id) {
							goods = g;
							break;
						}
					}
				}
				Debug.Log(goods.PaymentType);		// log
				if (goods.PaymentType == PaymentType.Cash) {
					// 钻石购买
					if (player.testMode) {
						// 测试模式
						playerDAO.BuyGoods(player, goods);
					} else {
						// No callback is passed here, and the views below refresh straight away
						// whatever the purchase outcome.
						AndroidPurchaseController.Instance.PurchaseUseCash(goods, null);
					}
				} else {
					// 金币购买
					playerDAO.BuyGoods(player, goods);
				}
				isLevelUp = false;
			} else {
				// 升级飞船 发送升级飞船的请求
				isLevelUp = true;
				// Only the Level of the returned cannon is copied onto the player's own entry.
				PlayerCannon upgradedCannon = playerDAO.UpgradeCannon (player, pCannon);
				pCannon.Level = upgradedCannon.Level;
				if (choiceCannon.MaxLevel < pCannon.Level) {		// 防止客户端比服务端少钱时，突破最高等级
					pCannon.Level = choiceCannon.MaxLevel;
				}
			}

			if (isLevelUp) {
				// 播放动画
				LevelUpAnimPlay();
			}
			goldInfo.Refresh ();
			diamondInfo.Refresh ();
			SoundMgr.Instance.PlaySound ("levelup", false);
			// The broadcast reaches RefreshCannonModule through the listener registered in Start,
			// which redraws the buy button and skill values for the new level.
			Messenger.Broadcast ("RefreshCannonModule");
		} catch (ResponseException e) {
			dialog.Open(e, delegate() {
				goldItemMgr.Open();		// 打开购买金币界面
			});
		}
	}

	// 播放升级动画 1秒
	private void LevelUpAnimPlay() {
		// Both branches attach a new 20 fps non-looping animation; when one is already playing,
		// CancelAnim removes it first, so a second confirm restarts the effect. CancelInvoke also
		// drops any other pending Invoke on this script, such as PlayRoleSound.
		if (!isAnimation) {
			LevelUpAnim.gameObject.SetActive (true);
			isAnimation = true;
			UISpriteAnimation anim = LevelUpAnim.AddComponent<UISpriteAnimation> ();
			anim.framesPerSecond = 20;
			anim.loop = false;
			
			// 1秒后停止这个动画
			this.CancelInvoke ();
			Invoke ("CancelAnim", 1.0f);
		} else {
			CancelAnim();
			LevelUpAnim.gameObject.SetActive (true);
			isAnimation = true;
			UISpriteAnimation anim = LevelUpAnim.AddComponent<UISpriteAnimation> ();
			anim.framesPerSecond = 20;
			anim.loop = false;
			
			// 1秒后停止这个动画
			this.CancelInvoke ();
			Invoke ("CancelAnim", 1.0f);
		}
	}

	// 取消动画
	private void CancelAnim() {
		isAnimation = false;
		// Removes the animation and resets the sprite to the atlas's first entry before hiding the
		// object, so the next play starts from that sprite.
		Destroy (LevelUpAnim.GetComponent<UISpriteAnimation> ());
		UISprite sprite = LevelUpAnim.GetComponent<UISprite> ();
		sprite.spriteName = sprite.atlas.spriteList [0].name;
		LevelUpAnim.SetActive (false);
	}

	/**
	 * 刷新炮管界面
	 */
	private void RefreshCannonModule() {
		// 获取玩家信息中的当前飞船
		PlayerCannon playerCannon = Player.Instance.GetPlayerCannon(choiceCannon.Id);

		// 刷新飞船信息
		cannonInfo.Refresh (choiceCannon);
		
		// 刷新技能信息
		cannonSkillInfo.Refresh (choiceCannon, playerCannon);
		
		// 刷新当前选择机体的信息
		cannonChoicePoints.ChoicePoint(choiceCannon.Order);
		
		// 刷新购入按钮信息
		buyButton.Refresh (choiceCannon, playerCannon);
		
		// 加载当前玩家使用的飞船
		if (playerCannon != null) {
			// Browsing onto an owned cannon makes it the player's current cannon; unowned cannons
			// are shown without changing it.
			Player.Instance.CurCannonId = choiceCannon.Id;
		}

		// 求出最大和最小的orderNumber
		int bigOrderNumber = 0;
		// The min and max start at 9999 and 0 and take the list's real orders; with orders 1 to 4
		// they end as 1 and 4.
		int smallOrderNumber = 9999;
		foreach (Cannon c in ResourcesMgr.Instance.CannonList) {
			if (c.Order < smallOrderNumber) {
				smallOrderNumber = c.Order;
			}
			if (c.Order > bigOrderNumber) {
				bigOrderNumber = c.Order;
			}
		}

		// 控制左右键显示
		if (choiceCannon.Order == smallOrderNumber) {
			leftButton.gameObject.SetActive(false);
			rightButton.gameObject.SetActive(true);
		}
		else if (choiceCannon.Order == bigOrderNumber) {
			rightButton.gameObject.SetActive(false);
			leftButton.gameObject.SetActive(true);
		}
		else {
			leftButton.gameObject.SetActive(true);
			rightButton.gameObject.SetActive(true);
		}
	}



	private void OnSwipe(SwipeGesture gesture) {
	}

}
