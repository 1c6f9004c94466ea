using ProtoBuf;

namespace SocketProto {
	// 一帧: 长度前缀 + 命令名 + protobuf 消息体
	[ProtoContract] public class DataPackage {
		[ProtoMember(1)] public string name;
		[ProtoMember(2)] public byte[] bytes;
	}
}
