/*
 * Sets the device-login flag first, then starts the automatic login.
 */
using UnityEngine;

// 游客登录按钮: 用本机设备号登录
public class DeviceLoginButton : MonoBehaviour {
	public LoginServer loginServer;

	public void OnClicked() {
		Player.Instance.useDevice = true;
		loginServer.AndroidAutoAuth();
	}
}
