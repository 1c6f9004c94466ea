/*
 * Holds the cannon for one scroll-grid cell. In Start it loads that cannon's image from
 * persistentDataPath as Img + ".png" into the texture, so the cannon must be set before Start runs
 * or nothing loads.
 */
using UnityEngine;

public class CannonSprite : MonoBehaviour {

	private Cannon cannon;

	public UITexture texture;	// 贴图

	void Start () {
		// 加载图片
		if (cannon != null) {
			string imgPath = Application.persistentDataPath + "/" + cannon.Img + ".png";
			LoadImgs.LoadPersistentDataPathImg (cannon.Img, imgPath, texture);
		}
	}

	void Update () {
	
	}

	public Cannon Cannon {
		get {
			return cannon;
		}
		set {
			cannon = value;
		}
	}

}
