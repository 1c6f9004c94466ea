/*
 * Builds one indicator dot per cannon at Start by cloning a template sprite under the template's
 * parent. It marks the current cannon's dot as chosen and shifts the row so it sits centred.
 * ChoicePoint later re-marks the dots, matching on the "point-" + Order name each clone gets here.
 */
using UnityEngine;

public class CannonChoicePoints : MonoBehaviour {

	public GameObject pointObj;
	public UIGrid grid;

	/// <summary>
	/// gridWidth drives the centring below: with 4 cannons the parent moves to x = -50 * 4 / 2 =
	/// -100.
	/// </summary>
	private int gridWidth = 50;		// grid的每个单元格的大小
	private int backgroundWidth = 540;		// 背景的大小

	private System.Collections.Generic.List<UISprite> spriteList = new System.Collections.Generic.List<UISprite>();

	void Start () {
		Player player = Player.Instance;
		System.Collections.Generic.List<Cannon> cannonList = ResourcesMgr.Instance.CannonList;
		foreach (Cannon c in cannonList) {
			GameObject point = GameObject.Instantiate(pointObj, pointObj.transform.localPosition, pointObj.transform.localRotation) as GameObject;
			point.transform.parent = pointObj.transform.parent;	// 设置父物体
			point.transform.localScale = pointObj.transform.localScale;		// 设置大小

			// 修改图片
			UISprite sprite = point.GetComponent<UISprite>();
			sprite.name = "point-" + c.Order;
			// A CurCannonId of 0 is treated as cannon Id 1, so a fresh player sees the first dot
			// chosen.
			if ((player.CurCannonId == 0 && c.Id == 1) || (player.CurCannonId == c.Id)) {
				sprite.spriteName = "point-choice";
			} else {
				sprite.spriteName = "point-unchoice";
			}

			spriteList.Add(sprite);
		}
		grid.Reposition ();		// 加载格式

		int amount = cannonList.Count;

		// 将父物体移动到屏幕中间
		Vector3 parentPos = this.gameObject.transform.localPosition;
		this.gameObject.transform.localPosition = new Vector3(-1.0f * gridWidth * amount / 2, parentPos.y, parentPos.z);

		// The template is hidden only after cloning, so the clones are made from it while it is
		// still active.
		pointObj.SetActive (false);
	}

	void Update () {
	
	}

	/// <summary>
	/// Every dot whose name does not match the order is set unchosen, so an order with no dot
	/// leaves all of them unchosen.
	/// </summary>
	public void ChoicePoint (int order) {
		string pointName = "point-" + order;
		foreach (UISprite sprite in spriteList) {
			if (sprite.name.Equals(pointName)) {
				sprite.spriteName = "point-choice";
			} else {
				sprite.spriteName = "point-unchoice";
			}
		}
	}



}
