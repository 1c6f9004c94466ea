/*
 * Sends an empty HEARTBEAT packet to the game server every 10 seconds from a single background
 * thread, and skips the send while not connected.
 */
using System.Threading;

public class HeartBeatThread {
	public static HeartBeatThread INSTANCE = new HeartBeatThread();
	private Thread thread;

	public void Start() {
		// Later calls return here, so at most one heartbeat thread is ever started.
		if (thread != null) {
			return;
		}
		thread = new Thread(Run);
		thread.IsBackground = true;
		thread.Start();
	}

	private void Run() {
		while (true) {
			Thread.Sleep(10000);
			NetworkCommunication network = NetworkCommunicationMgr.INSTANCE.GetNetworkCommunication(SERVER.GameServer);
			// Send errors are swallowed so the loop keeps beating.
			try {
				if (network.IsConnect()) {
					network.Send(Command.HEARTBEAT, new byte[0]);
				}
			} catch (System.Exception) {
			}
		}
	}
}
