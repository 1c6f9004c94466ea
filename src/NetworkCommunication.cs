/*
 * Owns one TCP connection and a background reader that decodes length-prefixed DataPackage
 * messages into a table keyed by package name. Callers Send a named request and then Take the
 * reply by the same name. Take blocks on the table's monitor until the reader pulses it, the
 * timeout ends or the connection closes. Only the latest unclaimed package per name is kept, and
 * ConnectAndStartThread must run before Send.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using ProtoBuf;
using SocketProto;

// 一条 socket 连接: 收包线程把应答和推送按命令名存起来, 请求方按名取。
public class NetworkCommunication {
	private TcpClient client;
	private volatile bool connected;
	private Dictionary<string, DataPackage> packages = new Dictionary<string, DataPackage>();

	public bool IsConnect() {
		return connected;
	}

	public void ConnectAndStartThread(string ip, int port) {
		client = new TcpClient(ip, port);
		connected = true;
		Thread thread = new Thread(Receive);
		thread.IsBackground = true;
		thread.Start();
	}

	private void Receive() {
		try {
			DataPackage p;
			// The loop ends when deserialization returns null at the end of the stream or throws.
			// Either way the connection is closed.
			while ((p = Serializer.DeserializeWithLengthPrefix<DataPackage>(client.GetStream(), PrefixStyle.Base128)) != null) {
				lock (packages) {
					// Overwrites any unclaimed package of the same name.
					packages[p.name] = p;
					Monitor.PulseAll(packages);
				}
			}
		} catch (Exception) {
		}
		CloseConnectAndThread();
	}

	public void Send(string name, byte[] bytes) {
		DataPackage p = new DataPackage();
		p.name = name;
		p.bytes = bytes;
		// The lock keeps concurrent Sends from interleaving bytes on the stream.
		lock (this) {
			Serializer.SerializeWithLengthPrefix(client.GetStream(), p, PrefixStyle.Base128);
		}
	}

	// 等名为 name 的包, 超时或断线返回 null
	public DataPackage Take(string name, int timeoutMs) {
		DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
		lock (packages) {
			DataPackage p;
			while (!packages.TryGetValue(name, out p)) {
				// Remaining time is recomputed after each wake-up, e.g. a 10000 ms timeout woken
				// at 3000 ms waits at most 7000 more.
				int left = (int)(end - DateTime.Now).TotalMilliseconds;
				if (!connected || left <= 0) {
					return null;
				}
				Monitor.Wait(packages, left);
			}
			packages.Remove(name);
			return p;
		}
	}

	public void CloseConnectAndThread() {
		// Pulsing after clearing connected lets blocked Take calls return null at once.
		connected = false;
		if (client != null) {
			client.Close();
		}
		lock (packages) {
			Monitor.PulseAll(packages);
		}
	}
}
