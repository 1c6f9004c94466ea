using UnityEngine;

/// <summary>The login scene (the first scene): version check, QQ and guest login, enter.</summary>
public static partial class Scenes
{
    static void Login()
    {
        Obj("UIRoot/Camera", "Camera");
        // LoginServer's UI fields are its children of the same name; the enter button sits in the full-screen collider.
        Obj("UIRoot/Camera/Panel/LoginServer", "LoginServer");
        Obj("UIRoot/Camera/Panel/LoginServer/boxCollider", "BoxCollider");
        Obj("UIRoot/Camera/Panel/LoginServer/boxCollider/EnterButton", "EnterButton", "BoxCollider");
        Obj("UIRoot/Camera/Panel/LoginServer/tipLabel", "UILabel").SetActive(false);
        Obj("UIRoot/Camera/Panel/LoginServer/scaleLabel", "UILabel").SetActive(false);
        // Shown by CompareVersion once the versions agree; the guest button shows and hides with it.
        var qq = Obj("UIRoot/Camera/Panel/LoginServer/QQButton", "UIButton", "QQLoginButton", "BoxCollider");
        Click(qq, qq, "QQLoginButton", "OnClicked");
        var guest = Obj("UIRoot/Camera/Panel/LoginServer/QQButton/DeviceButton", "UIButton", "DeviceLoginButton", "BoxCollider");
        Click(guest, guest, "DeviceLoginButton", "OnClicked");
        qq.SetActive(false);
        Obj("UIRoot/Camera/Panel/CompareVersion", "CompareVersion");
        Obj("UIRoot/Camera/Panel/CompareVersion/downloadSilder", "UISlider").SetActive(false);
        Obj("UIRoot/Camera/Panel/LoginDialog", "LoginDialog");
        var dialog = Obj("UIRoot/Camera/Panel/Dialog", "Dialog");
        Obj("UIRoot/Camera/Panel/Dialog/label", "UILabel");
        Click(Obj("UIRoot/Camera/Panel/Dialog/OKButton", "UIButton", "BoxCollider"), dialog, "Dialog", "OnOK");
        Click(Obj("UIRoot/Camera/Panel/Dialog/CancelButton", "UIButton", "BoxCollider"), dialog, "Dialog", "OnCancel");
        dialog.SetActive(false);
        Obj("UIRoot/Camera/Panel/Load", "Load").SetActive(false);
        // The phone's sign-in answers by object name.
        Obj("TencentAndroidReceiver", "TencentAndroidReceiver");
        Obj("TencentIOSReceiver", "TencentIOSReceiver");
    }

    /// <summary>Wires an NGUI button's click to a method of the target's component with its arguments, as the inspector does.</summary>
    static void Click(GameObject button, GameObject target, string component, string method, params object[] args) =>
        button.GetComponent<UIButton>().onClick.Add(new EventDelegate((MonoBehaviour)target.GetComponent(component), method, args));
}
