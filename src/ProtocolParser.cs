using System.IO;
using System.Text;

/// <summary>
/// Protocol buffers' wire format as the packet serializers use it: varints, keys of
/// field &lt;&lt; 3 | wire type, and length-prefixed UTF-8 strings and bytes.
/// </summary>
public class ProtocolParser
{
    /// <summary>
    /// Reads the rest of a key whose first byte has the high bit set. At the end of the stream
    /// (first byte -1) it gives -1: negative with bit 16384 set, which ends the read loops.
    /// </summary>
    public static int ReadKeyAsInt(int firstByte, CitoMemoryStream stream)
    {
        if (firstByte < 0) { return -1; }
        return (firstByte & 127) | (ReadUInt32(stream) << 7);
    }

    public static int ReadUInt32(CitoMemoryStream stream)
    {
        int value = 0;
        for (int shift = 0; ; shift += 7)
        {
            int b = ReadRequiredByte(stream);
            value |= (b & 127) << shift;
            if ((b & 128) == 0) { return value; }
        }
    }

    public static byte[] ReadBytes(CitoMemoryStream stream)
    {
        byte[] bytes = new byte[ReadUInt32(stream)];
        for (int i = 0; i < bytes.Length; i++) { bytes[i] = (byte)ReadRequiredByte(stream); }
        return bytes;
    }

    public static string ReadString(CitoMemoryStream stream)
    {
        return Encoding.UTF8.GetString(ReadBytes(stream));
    }

    /// <summary>
    /// Passes over the value of a field of any wire type; a group is passed over up to its end key.
    /// </summary>
    public static void SkipKey(CitoMemoryStream stream, Key key)
    {
        switch (key.WireType)
        {
            case 0:
                while ((ReadRequiredByte(stream) & 128) != 0) { }
                return;
            case 1:
                SkipBytes(stream, 8);
                return;
            case 2:
                ReadBytes(stream);
                return;
            case 3:
                for (Key inner = Key.Create(ReadUInt32(stream)); inner.WireType != 4; inner = Key.Create(ReadUInt32(stream)))
                {
                    SkipKey(stream, inner);
                }
                return;
            case 5:
                SkipBytes(stream, 4);
                return;
            default:
                throw new InvalidDataException("Unknown wire type " + key.WireType);
        }
    }

    public static void WriteUInt32(CitoStream stream, int value)
    {
        WriteUInt32_(stream, value);
    }

    public static void WriteUInt32_(CitoStream stream, int value)
    {
        uint rest = (uint)value;
        for (; rest >= 128; rest >>= 7) { stream.WriteByte((byte)(rest | 128)); }
        stream.WriteByte((byte)rest);
    }

    public static void WriteBytes(CitoStream stream, byte[] bytes)
    {
        WriteUInt32_(stream, bytes.Length);
        stream.Write(bytes, 0, bytes.Length);
    }

    public static void WriteString(CitoStream stream, string value)
    {
        WriteBytes(stream, Encoding.UTF8.GetBytes(value));
    }

    /// <summary>
    /// The bytes that WriteString writes: the length prefix and the UTF-8 text.
    /// </summary>
    public static int GetSize(string value)
    {
        int length = Encoding.UTF8.GetByteCount(value);
        int size = length + 1;
        for (uint rest = (uint)length; rest >= 128; rest >>= 7) { size++; }
        return size;
    }

    private static void SkipBytes(CitoMemoryStream stream, int count)
    {
        for (int i = 0; i < count; i++) { ReadRequiredByte(stream); }
    }

    private static int ReadRequiredByte(CitoMemoryStream stream)
    {
        int b = stream.ReadByte();
        if (b < 0) { throw new EndOfStreamException("The packet ends inside a field"); }
        return b;
    }
}

/// <summary>
/// A field's key: field &lt;&lt; 3 | wire type.
/// </summary>
public class Key
{
    public int WireType;

    public static Key Create(int key)
    {
        return new Key { WireType = key & 7 };
    }
}
