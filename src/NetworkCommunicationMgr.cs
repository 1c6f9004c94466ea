/*
 * Hands out one NetworkCommunication per SERVER, created lazily under a lock so threads asking at
 * once get the same instance. Clear closes every connection and drops it, so the next request gets
 * a fresh, unconnected one.
 */
using System.Collections.Generic;
using SocketProto;

public class NetworkCommunicationMgr {
	public static NetworkCommunicationMgr INSTANCE = new NetworkCommunicationMgr();
	private Dictionary<SERVER, NetworkCommunication> networks = new Dictionary<SERVER, NetworkCommunication>();

	public NetworkCommunication GetNetworkCommunication(SERVER server) {
		lock (networks) {
			if (!networks.ContainsKey(server)) {
				networks[server] = new NetworkCommunication();
			}
			return networks[server];
		}
	}

	// 服务器推送 (如 LOADFRIENDS) 从游戏服务器的连接上来
	public DataPackage GetServerPushDataPackage(string key, int timeoutMs) {
		return GetNetworkCommunication(SERVER.GameServer).Take(key, timeoutMs);
	}

	public void Clear() {
		lock (networks) {
			foreach (NetworkCommunication network in networks.Values) {
				network.CloseConnectAndThread();
			}
			networks.Clear();
		}
	}
}
