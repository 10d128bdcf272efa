/*
 * Reads and writes a message with one optional string (field 1) and a repeated string list (field
 * 2) in the protocol buffers wire format, over CitoMemoryStream and CitoStream. Packet_TagType
 * holds the values, with the list kept in a growable array whose used part ends at TagsCount. On
 * read, the serializer loops over keys; on write, it emits the fields in field-number order.
 * GetSize must run before SerializeWithSize, because GetSize stores the byte count in the
 * instance's size field, which SerializeWithSize writes as a prefix and then checks against. The
 * length-delimited variants bound a nested message by a leading varint length.
 */
#pragma warning disable 1591, 0612, 3021, 8981

public class Packet_TagType
{
    public string Code;
    public string[] Tags;
    
    public const int CodeFieldID = 1;
    public const int TagsFieldID = 2;

    public int size;
    
    public void SetCode(string value) { Code = value; }

    public string[] GetTags() { return Tags; }
    public void SetTags(string[] value, int count, int length) { Tags = value; TagsCount = count; TagsLength = length; }
    public void SetTags(string[] value) { Tags = value; TagsCount = value.Length; TagsLength = value.Length; }
    /// <summary>
    /// Number of slots in Tags actually in use; entries at or past this index are ignored by
    /// Serialize and GetSize.
    /// </summary>
    public int TagsCount;
    /// <summary>
    /// Capacity tracked for Tags; TagsAdd grows the array when TagsCount reaches this value.
    /// </summary>
    public int TagsLength;
    public int GetTagsCount() { return TagsCount; }
    public void TagsAdd (string value) {
        // Grows by doubling, with 0 becoming 1: adding at count 2 and length 2 allocates 4 slots
        // and copies the first 2 before storing the new value at index 2.
        if (TagsCount >= TagsLength) {

            TagsLength = TagsLength * 2;
            if (TagsLength == 0) { TagsLength = 1; }

            var newArr = new string[TagsLength];
            for (int i = 0; i < TagsCount; i++) { newArr[i] = Tags[i]; }

            Tags = newArr;

        }
        Tags[TagsCount++] = value;
    }
    
    internal void InitializeValues() {
    }
}

public class Packet_TagTypeSerializer {

    private const int field = 8;


    // Static Serialization Methods 

    public static Packet_TagType DeserializeLengthDelimitedNew(CitoMemoryStream stream)
    {

        Packet_TagType instance = new Packet_TagType();
        DeserializeLengthDelimited(stream, instance);
        return instance;
    }

    public static Packet_TagType DeserializeBuffer(byte[] buffer, int length, Packet_TagType instance)
    {
        Deserialize(new CitoMemoryStream(buffer, length), instance);
        return instance;
    }

    /// <summary>
    /// Fills the given instance until the end marker and returns it, or returns null on a zero key
    /// or a rejected multi-byte key; values already read stay in the instance either way.
    /// </summary>
    public static Packet_TagType Deserialize(CitoMemoryStream stream, Packet_TagType instance)
    {

        instance.InitializeValues();
        while (true)
        {
            var keyByte = stream.ReadByte();
            if ((keyByte & 128) != 0)
            {
                keyByte = ProtocolParser.ReadKeyAsInt(keyByte, stream);
                // Among multi-byte keys, one with bit 14 set ends the loop when negative, which
                // returns the filled instance, and rejects the data otherwise.
                if ((keyByte & 0b100000000000000) != 0)
                    if (keyByte < 0)
                        break;   // reached end of object
                    else
                        return null; // invalid data
            }

            switch (keyByte)
            {
                // Field number 0 does not exist in the wire format, so a zero key is treated as
                // corrupt input.
                case 0:
                    {
                        return null; // invalid data
                    }
                // Keys are field number times 8 plus wire type, so 10 is field 1 with type 2, a
                // length-prefixed string; if Code appears twice the last value wins.
                case 10:
                    {
                        instance.Code = ProtocolParser.ReadString(stream);
                        continue;
                    }
                case 18:
                    {
                        // 18 is field 2 with type 2; each occurrence appends one tag, growing the
                        // array as needed.
                        instance.TagsAdd(ProtocolParser.ReadString(stream));
                        continue;
                    }
                default:
                    // Any other field is skipped according to its wire type, so extra fields do
                    // not stop the read.
                    ProtocolParser.SkipKey(stream, Key.Create(keyByte));
                    continue;
            }
        }

        return instance;
    }

    public static Packet_TagType DeserializeLengthDelimited(CitoMemoryStream stream, Packet_TagType instance)
    {
        // The length prefix bounds the nested message: at position 5 with len 12 the limit becomes
        // 17, so Deserialize stops at this message's end rather than the outer one's, and the old
        // limit is restored afterwards.
        int len = ProtocolParser.ReadUInt32(stream);
        int oldLimit = stream.GetLength();
        stream.SetLength(stream.Position() + len);
        
        var obj = Deserialize(stream, instance);
        stream.SetLength(oldLimit);
        
        return obj;
    }

    public static void Serialize(CitoStream stream, Packet_TagType instance)
    {
        if (instance.Code != null)
        {
            stream.WriteByte(10);
            ProtocolParser.WriteString(stream, instance.Code);
        }
        {
            string[] arr = instance.Tags;
            if (arr != null)
            {
                // Writes at most TagsCount entries and never past the array's end, each preceded
                // by key byte 18.
                int count = instance.TagsCount;
                for (int i = 0; i < arr.Length; i++)
                {
                    // Check external count
                    if (i >= count)
                    {
                        break;
                    }

                    stream.WriteByte(18);
                    ProtocolParser.WriteString(stream, arr[i]);
                }
            }
        }
    }

    public static int GetSize(Packet_TagType instance)
    {
        int size = 0;

        if (instance.Code != null)
        {
            // Each field costs one key byte plus whatever ProtocolParser.GetSize reports for the
            // string.
            size += ProtocolParser.GetSize(instance.Code) + 1;
        }
        {
            string[] arr = instance.Tags;
            if (arr != null)
            {
                int count = instance.TagsCount;
                for (int i = 0; i < count; i++)
                {
                    string tag = arr[i];
                    size += ProtocolParser.GetSize(tag) + 1;
                }
            }
        }
        // Cached for SerializeWithSize, which writes this value as the length prefix.
        instance.size = size;
        return size;
    }

    public static void SerializeWithSize(CitoStream stream, Packet_TagType instance)
    {

        ProtocolParser.WriteUInt32_(stream, instance.size);
        
        int prevPos = stream.Position();
        Serialize(stream, instance);
        int serializedSize = stream.Position() - prevPos;
        // A mismatch means the instance's fields changed after GetSize ran, or GetSize was never
        // called and size is still 0.
        if (serializedSize != instance.size)
        {
            throw new System.Exception("Sizing mismatch: " + instance.size + " != " + serializedSize);
        }
    }
	
	public static byte[] SerializeToBytes(Packet_TagType instance)
	{
		var stream = new CitoMemoryStream();
        Serialize(stream, instance);
        return stream.ToArray();
	}
    
    public static void SerializeLengthDelimited(CitoStream stream, Packet_TagType instance)
    {
        // Serializing into a temporary buffer first gives the exact length without needing GetSize
        // or the cached size.
        byte[] bytes = SerializeToBytes(instance);
        ProtocolParser.WriteUInt32_(stream, bytes.Length);   
        stream.Write(bytes, 0, bytes.Length);
    }
}
