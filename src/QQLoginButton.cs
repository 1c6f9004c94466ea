/*
 * Handles the login button click. If the local program version differs from the server's and no
 * server version is known yet, the click only starts fetching it. If a server version is known, a
 * download dialog appears, and its cancel shows the button again. With matching versions it clears
 * useDevice and starts LoginServer's Android login.
 */
using UnityEngine;
using TencentYouxixiUnitySdk;

public class QQLoginButton : MonoBehaviour {
	public LoginServer loginServer;
	public QQLoginButton qqloginButton;
	public Dialog dialog;
	public CompareVersion compareVersion;
	// Use this for initialization
	void Start () {
		Debug.Log("zuma QQLoginButton start");
		Debug.Log("zuma QQLoginButton end");
	}
	
	// Update is called once per frame
	void Update () {
			
	}
	public void OnClicked(){
		Debug.Log(CompareVersion.currentResourceVersion + "!!!" + CompareVersion.serverResourceVersion);
		Debug.Log("compareversion: " + CompareVersion.currentResourceVersion + "   " + CompareVersion.serverResourceVersion);
		if(CompareVersion.currentProgramVersion != CompareVersion.serverProgramVersion) {
			if(CompareVersion.serverProgramVersion == null) {
				StartCoroutine(compareVersion.InitServerVersion(CompareVersion.serverVersionUrl));
			} else {
				dialog.Open("检测到游戏更新,是否进行下载?", delegate(){
					Application.OpenURL("https://downloads.example/starzuma.apk");
				}, delegate(){
					qqloginButton.gameObject.SetActive(true);
				});
			}
		} else {
			Player.Instance.useDevice = false;
			loginServer.AndroidAutoAuth();
		}
	}
}
