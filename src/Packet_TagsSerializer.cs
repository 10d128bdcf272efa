/*
 * Encodes and decodes Packet_Tags as three repeated string fields in a protobuf-style wire format:
 * entity tags are field 1, block tags field 2 and item tags field 3. GetSize stores its result on
 * the instance. SerializeWithSize writes that stored value as the prefix and then checks it, so
 * GetSize must run before it.
 */
using System;

public class Packet_TagsSerializer
{
	private const Int32 field = 8;
	public static Packet_Tags DeserializeLengthDelimitedNew(CitoMemoryStream stream)
	{
		Packet_Tags instance = new Packet_Tags();
		Packet_TagsSerializer.DeserializeLengthDelimited(stream, instance);
		return instance;
	}

	public static Packet_Tags DeserializeBuffer(byte[] buffer, int length, Packet_Tags instance)
	{
		Packet_TagsSerializer.Deserialize(new CitoMemoryStream(buffer, length), instance);
		return instance;
	}

	/// <summary>
	/// Each tag arrives as its own key-and-string pair and is appended, so repeated keys add more
	/// tags rather than overwrite. A zero key makes the whole read return null.
	/// </summary>
	public static Packet_Tags Deserialize(CitoMemoryStream stream, Packet_Tags instance)
	{		
		instance.InitializeValues();
		while (true)
		{
			// End of stream yields a negative byte; a single-byte key with the high bit
			// clear goes straight to the switch.
			Int32 key = stream.ReadByte();
			if ((key & 128) != 0) {
				key = ProtocolParser.ReadKeyAsInt(key, stream);
				// A negative key with bit 16384 set ends the loop and returns the filled instance.
				// Any other key with that bit set returns null.
				if ((key & 16384) != 0) {
					if (key < 0) {
						break;
					}
					return null;
				}
			}
			switch (key)
			{
			case 0:
				return null;
			// A key is the field number shifted left three bits plus wire type 2, so 18 is field 2
			// (2 << 3 | 2).
			case 10:
				instance.EntityTagsAdd(ProtocolParser.ReadString(stream));
				continue;
			case 18:
				instance.BlockTagsAdd(ProtocolParser.ReadString(stream));
				continue;
			case 26:
				instance.ItemTagsAdd(ProtocolParser.ReadString(stream));
				continue;
			// Unknown keys are skipped, not rejected.
			default:
				ProtocolParser.SkipKey(stream, Key.Create(key));
				continue;
			}
		}
		return instance;
	}

	public static Packet_Tags DeserializeLengthDelimited(CitoMemoryStream stream, Packet_Tags instance)
	{
		Int32 length = ProtocolParser.ReadUInt32(stream);
		Int32 savedLength = stream.GetLength();
		// Narrowing the stream length makes Deserialize stop at the end of this message instead of
		// reading into the bytes that follow. The outer length is put back afterwards.
		stream.SetLength(stream.Position() + length);
		Packet_Tags result = Packet_TagsSerializer.Deserialize(stream, instance);
		stream.SetLength(savedLength);
		return result;
	}

	public static void Serialize(CitoStream stream, Packet_Tags instance)
	{
		if (instance.EntityTags != null) {
			string[] entityTags = instance.EntityTags;
			Int32 entityTagsCount = instance.EntityTagsCount;
			Int32 i = 0;
			// Only the first Count entries are written, also bounded by the array length, so spare
			// array slots are never sent.
			while (i < entityTags.Length && i < entityTagsCount) {
				stream.WriteByte(10);
				ProtocolParser.WriteString(stream, entityTags[i]);
				i++;
			}
		}
		if (instance.BlockTags != null) {
			string[] blockTags = instance.BlockTags;
			Int32 blockTagsCount = instance.BlockTagsCount;
			Int32 j = 0;
			while (j < blockTags.Length && j < blockTagsCount) {
				stream.WriteByte(18);
				ProtocolParser.WriteString(stream, blockTags[j]);
				j++;
			}
		}
		if (instance.ItemTags != null) {
			string[] itemTags = instance.ItemTags;
			Int32 itemTagsCount = instance.ItemTagsCount;
			Int32 k = 0;
			while (k < itemTags.Length && k < itemTagsCount) {
				stream.WriteByte(26);
				ProtocolParser.WriteString(stream, itemTags[k]);
				k++;
			}
		}
	}

	public static Int32 GetSize(Packet_Tags instance)
	{
		Int32 size = 0;
		if (instance.EntityTags != null) {
			Int32 i = 0;
			while (i < instance.EntityTagsCount) {
				String entityTag = instance.EntityTags[i];
				// Each tag costs its encoded string size plus one byte for its single-byte key.
				// For example, two tags of size 4 and 6 give 12.
				size += ProtocolParser.GetSize(entityTag) + 1;
				i++;
			}
		}
		if (instance.BlockTags != null) {
			Int32 j = 0;
			while (j < instance.BlockTagsCount) {
				String blockTag = instance.BlockTags[j];
				size += ProtocolParser.GetSize(blockTag) + 1;
				j++;
			}
		}
		if (instance.ItemTags != null) {
			Int32 k = 0;
			while (k < instance.ItemTagsCount) {
				String itemTag = instance.ItemTags[k];
				size += ProtocolParser.GetSize(itemTag) + 1;
				k++;
			}
		}
		instance.size = size;
		return size;
	}

	public static void SerializeWithSize(CitoStream stream, Packet_Tags instance)
	{
		ProtocolParser.WriteUInt32_(stream, instance.size);
		Int32 pos = stream.Position();
		Packet_TagsSerializer.Serialize(stream, instance);
		Int32 written = stream.Position() - pos;
		if (written != instance.size) {
			throw new Exception("Sizing mismatch: " + instance.size + " != " + written);
		}
	}

	public static Byte[] SerializeToBytes(Packet_Tags instance)
	{
		CitoMemoryStream stream = new CitoMemoryStream();
		Packet_TagsSerializer.Serialize(stream, instance);
		return stream.ToArray();
	}

	public static void SerializeLengthDelimited(CitoStream stream, Packet_Tags instance)
	{
		// Serializing into a separate buffer first gives the exact length for the prefix without
		// needing GetSize.
		Byte[] bytes = Packet_TagsSerializer.SerializeToBytes(instance);
		ProtocolParser.WriteUInt32_(stream, bytes.Length);
		stream.Write(bytes, 0, bytes.Length);
	}
}
