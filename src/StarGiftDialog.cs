/*
 * Shows a daily zodiac gift. On the first Start it finds the bonus dialog and its own parts. When
 * the saved StarTime has a different day of year, it stamps today, draws three distinct ids from
 * randArray and saves the player. The day of year modulo 12 picks the sign's name, description,
 * colours and sprite, and the three saved ids set the item sprites. Buy purchases a fixed goods
 * entry: in test mode directly through the DAO with the bonus dialog showing the result, otherwise
 * through the Android purchase controller. Open registers the dialog with the level-choose forbid
 * list and the dialog manager, and Close undoes both.
 */
using UnityEngine;

public class StarGiftDialog : BaseDialog {

	public UISprite starSprite;
	public UILabel nameLabel;
	public UILabel descriptionLabel;
	public UISprite itemSprite1;
	public UISprite itemSprite2;
	public UISprite itemSprite3;
	
	private BonusDialog bonus;
	/// <summary>
	/// Static, so shared by all instances and read through IsOpened; Open sets it.
	/// </summary>
	private static bool isOpened = false;
	/// <summary>
	/// Keeps Start's body to one full run, since Open may call Start before Unity does.
	/// </summary>
	private bool isInit = false;

    //6-金币；8-钻石；25-魔药IV代；28-魔药V代
    private int[] randArray = new int[]{6, 8, 25, 28};

    //星座大礼包名称
    private string[] starNames = new string[]{"【白羊大礼包】", "【金牛大礼包】", "【双子大礼包】", "【巨蟹大礼包】", "【狮子大礼包】", "【处女座大礼包】", "【天秤大礼包】", "【天蝎大礼包】", "【射手大礼包】", "【摩羯大礼包】", "【水瓶大礼包】", "【双鱼大礼包】"};
    //星座性格
    private string[] descriptions = new string[]{"白羊座充满的正义感，总是生机勃勃。坚信人生敢拼才会赢。\n幸运数字：6 7 9 ~", "性格温厚的金牛从不好高骛远，一步一个脚印走着自己的路。\n幸运数字：1 6 9 ~", "双子拥有自由的思想和英明的判断力。如风般的性格千变万化。\n幸运数字：3 5 7 ~", "代表母性的星座，有一颗慈爱的心，心里永远装着一个温暖的家。\n幸运数字：2 3 7 ~", "本性纯真的狮子座，热情奔放，无论何时都散发着阳光般的气息。\n幸运数字：1 ~", "追求完美的处女座极具细心和责任心，感情细腻，纯净自然。幸运数字：4 5 8 ~", "性格温和的天秤，为维护和谐稳定的环境而竭尽所能，与人为善。\n幸运数字：6 9 ~", "谦虚的天蝎喜欢在孜孜不倦地探求中前行，内心深藏力量。\n幸运数字：0 3 5 ~", "心胸豁达、不受过去的桎梏束缚是射手座的特点，行动力强。\n幸运数字：3 9 ~", "魔蝎会向着自己既定的目标一直锲而不舍的努力奋进。\n幸运数字：3 7 8 ~", "水瓶座希望自己总是处于群体之中，和他人一起思考一起行动。\n幸运数字：3 5 7 ~", "温柔的双鱼拥有一颗善良的心，有无限的想象力，细腻贴心。\n幸运数字：5 7 8 ~"};

    //星座描述字体颜色
    private Color32[] descriptionColors = new Color32[]{new Color32(255, 155, 13, 255), new Color32(224, 198, 16, 255), new Color32(154, 226, 1, 255), new Color32(254, 132, 84, 255), new Color32(237, 221, 24, 255), new Color32(255, 178, 255, 255), new Color32(255, 178, 255, 255), new Color32(3, 251, 255, 255), new Color32(255, 220, 135, 255), new Color32(190, 224, 10, 255), new Color32(129, 223, 224, 255), new Color32(83, 217, 255, 255)};
    //星座名称字体颜色
    private Color32[] nameColors = new Color32[]{new Color32(187, 17, 8, 255), new Color32(140, 38, 19, 255), new Color32(0, 94, 40, 255), new Color32(196, 44, 24, 255), new Color32(140, 83, 1, 255), new Color32(208, 0, 127, 255), new Color32(208, 0, 127, 255), new Color32(137, 0, 208, 255), new Color32(137, 0, 208, 255), new Color32(0, 94, 13, 255), new Color32(1, 17, 13, 255), new Color32(0, 70, 200, 255)};

    void Start () {
		if (!isInit) {
			bonus = GameObject.Find ("/UIRoot/Camera/Panel/CenterAnchor").transform.Find ("BonusDialog").GetComponent<BonusDialog> ();
			Body = transform.Find ("Body").gameObject;
			CloseButton = transform.Find ("Close").gameObject;
			Player player = Player.Instance;
			if (player.StarTime.DayOfYear != System.DateTime.Now.DayOfYear) {
				player.StarTime = System.DateTime.Now;
				player.RandomStarItemList.Clear ();
				System.Collections.Generic.List<int> itemList = new System.Collections.Generic.List<int> ();
				for (int i = 0; i < randArray.Length; i++) {
					itemList.Add (randArray [i]);
				}
                
				// Three draws without replacement from four candidates: each pick is removed from
				// itemList, so the ids differ; drawing index 1 first takes 8 and leaves 6, 25 and
				// 28.
				for (int i = 0; i < 3; i++) {
					int rand = UnityEngine.Random.Range (0, itemList.Count);
					player.RandomStarItemList.Add (itemList [rand]);
					itemList.Remove (itemList [rand]);
				}
				player.GetPlayerDao ().SaveData (player);
			} else {
				// On the same day with no saved items, Start returns before isInit is set, so the
				// labels keep their defaults and a later Open runs Start again.
				if (player.RandomStarItemList.Count == 0) {
					return;
				}
			}
			// Day 45 gives index 9, the tenth entry of each array, and sprite name "10".
			int index = player.StarTime.DayOfYear % 12;
			nameLabel.text = starNames [index];
			descriptionLabel.text = descriptions [index];
			nameLabel.color = nameColors [index];
			starSprite.spriteName = (index + 1).ToString ();
			descriptionLabel.color = descriptionColors [index];

			itemSprite1.spriteName = ResourcesMgr.Instance.GetItem (player.RandomStarItemList [0]).Img;
			itemSprite2.spriteName = ResourcesMgr.Instance.GetItem (player.RandomStarItemList [1]).Img;
			itemSprite3.spriteName = ResourcesMgr.Instance.GetItem (player.RandomStarItemList [2]).Img;
			// Registered once because isInit guards it; the message closes the dialog and hides
			// its button.
			Messenger.AddListener ("StarGiftDialogClose", new Callback (CloseAndHideButton));
			isInit = true;
		}
	}
	
	void Update () {
	
	}

	public void Open () {
		if (!isInit) {
			Start ();
		}
		isOpened = true;
		// Registers under this object's ToString key, the same key Close removes.
		LevelChooseController.PutForbitDic (this.ToString (), 1);
		base.Open ();
		PutToBaseDialogMgr ();
	}

	public void Buy () {
		Goods goods = ResourcesMgr.Instance.GetGoods (64);
		Player player = Player.Instance;
		if (player.testMode) {
			// BuyGoods returns the granted items as a dictionary, which the bonus dialog displays.
			System.Collections.Generic.Dictionary<int, int> dic = player.GetPlayerDao ().BuyGoods (player, goods);
			bonus.Open (dic);
			CloseAndHideButton ();
		} else {
			AndroidPurchaseController.Instance.PurchaseUseCash (goods, null);
		}
	}

	public void Close () {
		LevelChooseController.RemoveForbitDic (this.ToString ());
		base.Close ();
		RemoveFromBaseDialogMgr ();
	}

	public void CloseAndHideButton () {
		// Finds the gift button by absolute scene path and hides it before closing.
		transform.Find ("/UIRoot/Camera/Panel/TRAnchor/StarGiftButton").gameObject.SetActive (false);
		Close ();
	}

	public static bool IsOpened {
		get {
			return isOpened;
		}
	}
}
