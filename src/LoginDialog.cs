using UnityEngine;

// 测试模式的登录面板 (输入帐号)
public class LoginDialog : MonoBehaviour {
}
