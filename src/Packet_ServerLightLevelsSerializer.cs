/// <summary>
/// Converts Packet_ServerLightLevels to and from a protobuf-style wire format whose key bytes are
/// field number times eight plus wire type: 8, 16 and 24 carry integers for fields 1 to 3, and 34
/// carries bytes for field 4. Every deserialize entry point ends in Deserialize, and the
/// length-delimited variants wrap that same core with a length prefix.
/// </summary>
public class Packet_ServerLightLevelsSerializer
{
	public static Packet_ServerLightLevels DeserializeLengthDelimitedNew(CitoMemoryStream stream)
	{
		Packet_ServerLightLevels instance = new Packet_ServerLightLevels();
		Packet_ServerLightLevelsSerializer.DeserializeLengthDelimited(stream, instance);
		return instance;
	}

	public static Packet_ServerLightLevels DeserializeBuffer(byte[] buffer, int length, Packet_ServerLightLevels instance)
	{
		Packet_ServerLightLevelsSerializer.Deserialize(new CitoMemoryStream(buffer, length), instance);
		return instance;
	}

	public static Packet_ServerLightLevels Deserialize(CitoMemoryStream stream, Packet_ServerLightLevels instance)
	{
		instance.InitializeValues();
		for (;;)
		{
			int key = stream.ReadByte();
			// Keys with the high bit set span several bytes. After decoding, a negative key ends
			// parsing with the instance, and any other key with bit 14 set makes the call return
			// null.
			if ((key & 128) != 0)
			{
				key = ProtocolParser.ReadKeyAsInt(key, stream);
				if ((key & 16384) != 0)
				{
					if (key < 0)
					{
						break;
					}
					return null;
				}
			}
			// A zero key returns null. Unrecognised keys are skipped according to their wire type.
			if (key != 0)
			{
				switch (key)
				{
				case 8:
					instance.SunBrightness = ProtocolParser.ReadUInt32(stream);
					continue;
				case 16:
					// Repeated fields use one key per element, so each occurrence appends a single
					// value.
					instance.BlockLightlevelsAdd(ProtocolParser.ReadUInt32(stream));
					continue;
				case 24:
					instance.SunLightlevelsAdd(ProtocolParser.ReadUInt32(stream));
					continue;
				case 34:
					instance.WorldConfiguration = ProtocolParser.ReadBytes(stream);
					continue;
				}
				ProtocolParser.SkipKey(stream, Key.Create(key));
				continue;
			}
			return null;
		}
		return instance;
	}

	public static Packet_ServerLightLevels DeserializeLengthDelimited(CitoMemoryStream stream, Packet_ServerLightLevels instance)
	{
		int length = ProtocolParser.ReadUInt32(stream);
		int savedLength = stream.GetLength();
		// Caps the stream at this message's end so Deserialize stops there; for example, position
		// 10 and length 5 give a cap of 15, and the saved length is restored afterwards.
		stream.SetLength(stream.Position() + length);
		Packet_ServerLightLevels result = Packet_ServerLightLevelsSerializer.Deserialize(stream, instance);
		stream.SetLength(savedLength);
		return result;
	}

	public static void Serialize(CitoStream stream, Packet_ServerLightLevels instance)
	{
		// A zero SunBrightness and null fields write nothing.
		if (instance.SunBrightness != 0)
		{
			stream.WriteByte(8);
			ProtocolParser.WriteUInt32(stream, instance.SunBrightness);
		}
		if (instance.BlockLightlevels != null)
		{
			for (int i = 0; i < instance.BlockLightlevelsCount; i++)
			{
				stream.WriteByte(16);
				ProtocolParser.WriteUInt32(stream, instance.BlockLightlevels[i]);
			}
		}
		if (instance.SunLightlevels != null)
		{
			for (int j = 0; j < instance.SunLightlevelsCount; j++)
			{
				stream.WriteByte(24);
				ProtocolParser.WriteUInt32(stream, instance.SunLightlevels[j]);
			}
		}
		if (instance.WorldConfiguration != null)
		{
			stream.WriteByte(34);
			ProtocolParser.WriteBytes(stream, instance.WorldConfiguration);
		}
	}

	public static byte[] SerializeToBytes(Packet_ServerLightLevels instance)
	{
		CitoMemoryStream citoMemoryStream = new CitoMemoryStream();
		Packet_ServerLightLevelsSerializer.Serialize(citoMemoryStream, instance);
		return citoMemoryStream.ToArray();
	}

	public static void SerializeLengthDelimited(CitoStream stream, Packet_ServerLightLevels instance)
	{
		// Builds the body in a separate buffer first, because its length must be written before
		// it.
		byte[] array = Packet_ServerLightLevelsSerializer.SerializeToBytes(instance);
		ProtocolParser.WriteUInt32_(stream, array.Length);
		stream.Write(array, 0, array.Length);
	}

	private const int field = 8;
}
