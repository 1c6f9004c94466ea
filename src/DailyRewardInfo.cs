/*
 * Draws one daily reward cell from the public dailyReward and status fields when Refresh is
 * called. For a reward with Id 7 whose cannon the player lacks, it shows the cannon image, resized
 * and shifted down, without the amount. Otherwise it shows the reward image and amount. Status 0
 * swaps the amount for the receive label, 1 sets a yellow background and any other value sets
 * green.
 */
using UnityEngine;

public class DailyRewardInfo : MonoBehaviour {

	public UISprite background;
	public UILabel bottomLabel;		// 底部显示的文字数量显示

	public UILabel showReceiveLabel;

	public DailyReward dailyReward;
	public int status;

	public UITexture texture;

	
	void Start () {
	
	}

	void Update () {
	
	}

	public void Refresh () {
		// A null dailyReward leaves the cell untouched.
		if (dailyReward != null) {
			showReceiveLabel.gameObject.SetActive(false);
			// 加载数值显示
			if (Player.Instance.GetPlayerCannon(dailyReward.CannonId) == null) {
				if (dailyReward.Id == 7) {
					// 第七阶段且尚未拥有飞船时，显示飞船图片
					LoadImgs.LoadPersistentDataPathImg (dailyReward.CannonImg, Application.persistentDataPath + "/" + dailyReward.CannonImg + ".png", texture);
					texture.width = 100;
					texture.height = 110;
					// This subtracts from the world position, so each Refresh through this branch
					// moves the texture a further 0.02 units down.
					texture.transform.position -= new Vector3(0, 0.02f, 0);
					bottomLabel.gameObject.SetActive(false);
				} else {
					LoadImgs.LoadPersistentDataPathImg (dailyReward.Img, Application.persistentDataPath + "/" + dailyReward.Img + ".png", texture);
					bottomLabel.text = dailyReward.Amount + "";
					bottomLabel.gameObject.SetActive(true);
				}
			} else {
				LoadImgs.LoadPersistentDataPathImg (dailyReward.Img, Application.persistentDataPath + "/" + dailyReward.Img + ".png", texture);
				bottomLabel.text = dailyReward.Amount + "";
				bottomLabel.gameObject.SetActive(true);
			}
			
			// 加载状态显示
			if (this.status == 0) {
				// 继续领取 选中状态
				showReceiveLabel.gameObject.SetActive(true);
				bottomLabel.gameObject.SetActive(false);
			} else if (this.status == 1) {
				// 已经领取 黄色底色
				background.spriteName = "yellow";
			} else {
				// 未领取 绿色底色
				background.spriteName = "green";
			}
		}
	}
}
