/*
 * Converts protobuf-net messages to and from byte arrays. Serialization uses the message's runtime
 * type through NonGeneric. Null input deserializes from an empty stream, giving a default T.
 */
using System.IO;
using ProtoBuf;

public class ProtobufUtility {
	public static byte[] SerializeProtobuf(object msg) {
		MemoryStream ms = new MemoryStream();
		Serializer.NonGeneric.Serialize(ms, msg);
		return ms.ToArray();
	}

	public static T DeserializeProtobuf<T>(byte[] data) {
		return Serializer.Deserialize<T>(new MemoryStream(data ?? new byte[0]));
	}
}
