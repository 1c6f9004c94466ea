/*
 * Handles purchase results that arrive as a pay code string, and keeps one receiver object alive
 * across scene loads. BuySucc finds the goods with that pay code in ResourcesMgr's list and
 * credits it through the player DAO's BuyGoods. It then broadcasts a Messenger event picked by
 * goods id or item type, and shows the returned rewards in the bonus dialog. BuyFail only
 * broadcasts TimeContinue when the matched goods' item has skill 17.
 */
using System;
using UnityEngine;
using TencentYouxixiUnitySdk;
using System.Collections.Generic;
using System.Net.Sockets;
using com.youxi.message;
//安卓平台MM返回值接收器,微信支付
public class AndroidMMReceiver : MonoBehaviour {
	/// <summary>
	/// 购买奖励对话框
	/// </summary>
	private BonusDialog dialog;
	/// <summary>
	/// 是否启动过
	/// </summary>
	private static bool isStarted;
    /// <summary>
    /// The static isStarted flag lets only the first instance survive scene loads and cache the
    /// BonusDialog. Any later copy created when a scene reloads destroys itself, so one receiver
    /// stays alive.
    /// </summary>
    void Start()
    {
		if(!isStarted){
        	UnityEngine.GameObject.DontDestroyOnLoad(gameObject);		
       		dialog = GameObject.Find("/UIRoot/Camera/Panel").transform.Find("CenterAnchor/BonusDialog").GetComponent<BonusDialog>();
			isStarted = true;
		}else{
			UnityEngine.Object.Destroy(gameObject);
		}
    }
		
	// Update is called once per frame
	void Update () {
		
	}
	private void BuySucc(String payCode){
		// Stays null unless some goods entry matches the pay code, and a null value skips the
		// bonus dialog at the end.
		Dictionary<int, int> dic = null;
Debug.Log("zuma AndroidMMReceiver: " + payCode);
		foreach(Goods goods in ResourcesMgr.Instance.GoodsList)
        {
			if(payCode.Equals(goods.PayCode))
			{
		        Player player = Player.Instance;
				dic = player.GetPlayerDao().BuyGoods(player, goods);	
				// Goods 51 to 53 and 43 return right after crediting, so the bonus dialog never
				// opens for them. Every other match breaks out of the loop and falls through to
				// the dialog.
				if(goods.Id == 51 || goods.Id == 52 || goods.Id == 53) {
					Messenger.Broadcast ("RefreshText");
					return;
				}
				else if (goods.ItemType == ItemType.Gold)
	            {
	                Messenger.Broadcast("GoldShopCloseAll");
	            }
	            else if (goods.ItemType == ItemType.Cannon)
	            {
					// Buying a cannon also equips it, by switching the player's current cannon to
					// the item's CannonId.
					player.CurCannonId = ResourcesMgr.Instance.GetItem(goods.ItemId).CannonId;
	                Messenger.Broadcast("RefreshRoleShop");
	            }
				else if(goods.Id == 44) {
                    Messenger.Broadcast("BuyGiftDialogClose");
                }
				else if(goods.ItemType == ItemType.Skill) {
					Item item = ResourcesMgr.Instance.GetItem(goods.ItemId);
					if(item.SkillId == 17) {
						Messenger.Broadcast("ReLife");
					}
				}
				else if(goods.Id == 64) {
					Messenger.Broadcast("StarGiftDialogClose");
				}
				else if(goods.Id == 63) {
					Messenger.Broadcast("LuckyGiftDialogClose");
				}
				else if(goods.Id == 43){
					Messenger.Broadcast("BuyLiveDialogClose");
					return;
				}
				break;
			}
		}
		if(dic != null) {
			// An empty reward dictionary or a missing dialog leaves nothing to show.
			if(dialog == null || dic.Count == 0) {
				return;
			}
			dialog.Open(dic);
		}
	}
	
	private void BuyFail(String payCode) {
        Debug.Log("zuma pay BuyFail: " + payCode);
		foreach(Goods goods in ResourcesMgr.Instance.GoodsList)
        {
			if(payCode.Equals(goods.PayCode)) 
			{
				Item item = ResourcesMgr.Instance.GetItem(goods.ItemId);
				if(item.SkillId == 17) {
					Messenger.Broadcast("TimeContinue");
				}
			}
		}
	}
}
