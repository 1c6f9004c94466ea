/*
 * Shows a message with optional OK and Cancel callbacks; each button hides the dialog before
 * running its callback, and each Open replaces both callbacks.
 */
using UnityEngine;

// 提示框: 一段文字, 确定和取消两个按钮
public class Dialog : MonoBehaviour {
	public delegate void OKProcess();
	public delegate void CancelProcess();
	public UILabel label;
	private OKProcess okProcess;
	private CancelProcess cancelProcess;

	public void Open(string msg, OKProcess ok = null, CancelProcess cancel = null) {
		gameObject.SetActive(true);
		label.text = msg;
		okProcess = ok;
		cancelProcess = cancel;
	}

	/// <summary>
	/// No cancel callback is passed, so Cancel only hides the dialog.
	/// </summary>
	public void Open(ResponseException e, OKProcess ok) {
		Open(e.Message, ok);
	}

	public void OnOK() {
		gameObject.SetActive(false);
		if (okProcess != null) {
			okProcess();
		}
	}

	public void OnCancel() {
		gameObject.SetActive(false);
		if (cancelProcess != null) {
			cancelProcess();
		}
	}
}
