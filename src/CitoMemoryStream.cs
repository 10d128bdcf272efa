/// <summary>
/// What the packet serializers write to.
/// </summary>
public abstract class CitoStream
{
    public abstract void WriteByte(byte value);
    public abstract void Write(byte[] buffer, int offset, int count);
    public abstract int Position();
}

/// <summary>
/// A growable byte buffer that the serializers write to and read from, with one position for both.
/// Reading stops at the length, which SetLength may lower to cap a nested message.
/// </summary>
public class CitoMemoryStream : CitoStream
{
    private byte[] buffer;
    private int length;
    private int position;

    public CitoMemoryStream() : this(new byte[16], 0) { }

    public CitoMemoryStream(byte[] buffer, int length)
    {
        this.buffer = buffer;
        this.length = length;
    }

    public override void WriteByte(byte value)
    {
        if (position == buffer.Length)
        {
            System.Array.Resize(ref buffer, System.Math.Max(16, buffer.Length * 2));
        }
        buffer[position++] = value;
        if (position > length) { length = position; }
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        for (int i = 0; i < count; i++) { WriteByte(buffer[offset + i]); }
    }

    /// <summary>
    /// Gives -1 past the end.
    /// </summary>
    public int ReadByte()
    {
        return position < length ? buffer[position++] : -1;
    }

    public override int Position() { return position; }

    public int GetLength() { return length; }

    public void SetLength(int value) { length = value; }

    public byte[] ToArray() { return buffer[..length]; }
}
