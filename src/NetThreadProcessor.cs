/*
 * Set threadProcess and the callbacks first, then start with StartTread or OpenLoadAndStartThread.
 * Process must then run every frame on the main thread to pick up the result. The worker only
 * records an exception and raises finished. Process closes the load overlay and picks one outcome:
 * succProcess, the server-message dialog or the retry dialog.
 */
using System;
using System.Threading;

// 在工作线程上执行网络任务, 回调和错误提示框在主线程每帧调用的 Process() 中执行。
public class NetThreadProcessor {
	public delegate void SuccProcess();
	public Load load;
	public Dialog dialog;
	public SuccProcess threadProcess;
	public SuccProcess succProcess;
	public SuccProcess dialogProcess;
	public SuccProcess dialogCancelProcess;
	public SuccProcess dialogNetProcess;
	public SuccProcess dialogNetCancelProcess;
	private volatile bool finished;
	private bool loadOpened;
	private Exception exception;

	public void OpenLoadAndStartThread(int loadMode = 0) {
		load.Open(loadMode);
		loadOpened = true;
		StartTread();
	}

	public void StartTread() {
		// Captured before the thread starts, so reassigning threadProcess later doesn't change the
		// running job.
		SuccProcess job = threadProcess;
		Thread thread = new Thread(delegate() {
			try {
				job();
			} catch (Exception e) {
				exception = e;
			}
			// finished is volatile and written after exception, so a main thread that sees true
			// also sees the stored exception.
			finished = true;
		});
		thread.IsBackground = true;
		thread.Start();
	}

	public void Process() {
		if (!finished) {
			return;
		}
		// Cleared first so each finished job is handled once.
		finished = false;
		Exception e = exception;
		exception = null;
		if (loadOpened) {
			loadOpened = false;
			load.Close();
		}
		if (e == null) {
			Run(succProcess);
		} else if (e is ResponseException) {
			// Server refusals show their own message. Any other exception, such as a timeout, gets
			// the retry prompt with the net callbacks.
			OpenDialog(e.Message, dialogProcess, dialogCancelProcess);
		} else {
			OpenDialog("网络连接失败，是否重试?", dialogNetProcess, dialogNetCancelProcess);
		}
	}

	private void OpenDialog(string msg, SuccProcess ok, SuccProcess cancel) {
		dialog.Open(msg, delegate() {
			Run(ok);
		}, delegate() {
			Run(cancel);
		});
	}

	/// <summary>
	/// A null callback is skipped.
	/// </summary>
	private static void Run(SuccProcess process) {
		if (process != null) {
			process();
		}
	}
}
