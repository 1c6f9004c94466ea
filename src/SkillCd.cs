/*
 * Shows a cooldown overlay. OnCd activates the sprite, and Update drains its fillAmount from 1 to
 * 0 over the given seconds, then hides it and clears the flag reported by IsCD.
 */
using UnityEngine;

public class SkillCd : MonoBehaviour {
	
	public UISprite sprite;
	
	private GameObject button;
	
	private bool cd;
	
	private float cdTime = 0;
	private float nowTime = 0;
	
	// Use this for initialization
	void Start () {
		sprite.gameObject.SetActive(false);
	}
	
	public bool IsCD() {
		return cd;
	}
	
	public void OnCd(float time) {
		cdTime = time;
		nowTime = 0;
		cd = true;
		sprite.gameObject.SetActive(true);
	}
	
	// Update is called once per frame
	void Update () {
		if(cd) {
			nowTime += Time.deltaTime;
			// For example, with cdTime 2, the fill is 0.75 after 0.5 s.
			sprite.fillAmount = 1 - nowTime / cdTime;
			if(sprite.fillAmount <= 0) {
				cd = false;
				sprite.fillAmount = 0;
				nowTime = 0;
				sprite.gameObject.SetActive(false);
			}
		}
	}
}
