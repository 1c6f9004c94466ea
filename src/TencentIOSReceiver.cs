/*
 * Receives iOS SDK login callbacks as strings. DidLogin splits a comma-separated payload, stores
 * field 0 as the access token and field 1 as the platform id on the Player and in PlayerPrefs,
 * clears logoutEnter and calls IOSAutoAuth. The other callbacks only log or do nothing.
 */
using System;
using UnityEngine;
using TencentYouxixiUnitySdk;
//IOS平台QQ登陆返回值接收器
public class TencentIOSReceiver : MonoBehaviour {
	public LoginServer loginServer;
	// Use this for initialization
	void Start ()
	{
			
	}
    private void DidLogin(string pa)
    {
        // A payload with fewer than two fields throws IndexOutOfRangeException on the indexing
        // below.
        string[] paArray = pa.Split(new char[] { ',' });
        Player player = Player.Instance;
        player.PlatformId = paArray[1];
        player.AccessToken = paArray[0];
        player.IsCache = false;

        PlayerPrefs.SetString("openid", Player.Instance.PlatformId);
        PlayerPrefs.SetString("access_token", Player.Instance.AccessToken);
        LevelMgr.Instance.logoutEnter = false;
        Debug.Log("DidLoginAuth");

        loginServer.IOSAutoAuth();
    }

    private void LoginCancel(string pa)
    {
        Debug.Log("LoginCancel");
    }

    private void LoginFail(string pa)
    {

    }

    private void NotNetWork(string pa)
    {

    }

    private void UserInfoResponse(string message)
    {
        string[] strs = message.Split(new char[] { ':' });
        for (int i = 0; i < strs.Length; i++)
        {
            Debug.Log(strs[i]);
        }
        
    }

    private void UserInfoResponseFail(string pa) {

    }
}
