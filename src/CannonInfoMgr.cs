/*
 * Fills the scroll grid with one CannonSprite per cannon, each cloned from a template and parented
 * to this object, then lets the grid lay them out. It also reports which cannon the centring
 * helper has in the middle. The module script calls GetCurrentCannon and Recenter after drags and
 * arrow presses.
 */
using UnityEngine;

public class CannonInfoMgr : MonoBehaviour {

	public CannonInfo cannonInfo;
	public UIGrid grid;
	public CannonSprite tmpCannonSprite;

	public UICenterOnChild uicenter;		// 刷新点击后居中
	public UIScrollView dragPannel;

	
	private System.Collections.Generic.List<CannonSprite> cannonSpriteList = new System.Collections.Generic.List<CannonSprite>();

	void Start () {
		Refresh ();
	}

	void Update () {
	}

	/// <summary>
	/// Returns null while nothing is centred, so callers get no cannon until the centring helper
	/// has picked a child.
	/// </summary>
	public Cannon GetCurrentCannon() {
		GameObject centeredObject = uicenter.centeredObject;
		if (centeredObject != null) {
			return centeredObject.GetComponent<CannonSprite>().Cannon;
		}
		return null;
	}

	public void Recenter() {
		uicenter.Recenter ();
	}

	private void Refresh () {
		// 刷新前先清空
		Clear ();

		// 在grid底下增加对应的cannonSprite
		System.Collections.Generic.List<Cannon> cannonList = ResourcesMgr.Instance.CannonList;
		PlayerCannon playerCannon = Player.Instance.GetCurPlayerCannon ();
		foreach (Cannon cannon in cannonList) {
			GameObject cannonSpriteObj =  GameObject.Instantiate(tmpCannonSprite.gameObject);
			cannonSpriteObj.transform.parent = this.gameObject.transform;
			cannonSpriteObj.transform.localScale = tmpCannonSprite.gameObject.transform.localScale;
			cannonSpriteObj.SetActive (true);
		
			CannonSprite cannonSprite = cannonSpriteObj.GetComponent<CannonSprite>();
			// The cannon is set right after Instantiate, before the clone's own Start runs, which
			// is what lets CannonSprite load the matching image.
			cannonSprite.Cannon = cannon;
			cannonSpriteList.Add(cannonSprite);
		}

		// 刷新grid的位置
		grid.Reposition ();
	}

	/// <summary>
	/// Destroys the game object of each sprite in the list.
	/// </summary>
	public void Clear()
	{
		foreach (CannonSprite cs in cannonSpriteList) {
			Destroy(cs.gameObject);
		}
	}




}
