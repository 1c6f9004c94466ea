/*
 * Receives the Android SDK login result as a JSON string. It copies openid, the access and pay
 * tokens, pf and pfkey into the Player and PlayerPrefs, clears logoutEnter and calls
 * AndroidAutoAuth, which can then take its stored-session branch. A cancel result shows the login
 * button again and hides the tip, enter button and scale label.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TencentYouxixiUnitySdk;
using MiniJSON;
//安卓平台QQ登陆返回值接收器
public class TencentAndroidReceiver : MonoBehaviour{
	public LoginServer loginServer;
	public Dialog dialog;
	private string returnStr = String.Empty;
	// Use this for initialization
	void Start () {		
		Debug.Log("CameraScript start");
		 Debug.Log("CameraScript end");
	}
	
	// Update is called once per frame
	void Update () {		
	}
	
	//登陆成功返回值, @param str
	private void LoginMessage(String str){
		// A parse error, a missing key or a non-string value ends in the retry-prompt dialog.
		try{
			returnStr = str;
			Debug.Log ("starzuma: login message received");
			var dict = Json.Deserialize(str) as Dictionary<String, System.Object>;
			foreach(KeyValuePair<String, System.Object> kvp in dict) {
    			returnStr = returnStr + kvp.Key + ": " + kvp.Value.ToString() + "\n";
			}
			Player player = Player.Instance;
			player.PlatformId = (string) dict["openid"];
			player.AccessToken= (string) dict["access_token"];			
			player.PayToken= (string) dict["pay_token"];
			player.Pf = (string) dict["pf"];
			player.PfKey = (string) dict["pfkey"];
			player.IsCache = false;
			
			PlayerPrefs.SetString("openid", Player.Instance.PlatformId);
			PlayerPrefs.SetString("access_token", Player.Instance.AccessToken);
			PlayerPrefs.SetString("pay_token", Player.Instance.PayToken);
			PlayerPrefs.SetString("pf", Player.Instance.Pf);
			PlayerPrefs.SetString("pfkey", Player.Instance.PfKey);
			LevelMgr.Instance.logoutEnter = false;
			loginServer.AndroidAutoAuth();
		}catch(Exception){
			dialog.Open("QQ 拉取信息失败，请重试");
		}
	}
	
	//取消登陆返回值
	private void CancelMessage(String str){
		loginServer.QQButton.gameObject.SetActive(true);
		loginServer.tipLabel.gameObject.SetActive(false);
		loginServer.enterButton.gameObject.SetActive(false);
		loginServer.scaleLabel.gameObject.SetActive(false);
	}
}
