/*
 * Round-trips the three packet types through their serializers, both as one plain buffer and as
 * length-prefixed messages written back to back into a single CitoMemoryStream. It then feeds
 * hand-built bytes to check that unknown fields are skipped, that a zero key gives null, and that
 * a length-delimited read leaves the reader's length as it was. Each reader is built over ToArray
 * and GetLength, so it sees only the bytes written and not the spare capacity of the growing
 * buffer.
 */
using Xunit;

public class PacketTests
{
    [Fact]
    public void TagTypeIsWrittenAndReadBack()
    {
        var packet = new Packet_TagType();
        packet.SetCode("EntityTagSet");
        packet.TagsAdd("unknown");
        packet.TagsAdd("hostile");
        packet.TagsAdd("flying");

        byte[] bytes = Packet_TagTypeSerializer.SerializeToBytes(packet);
        var read = Packet_TagTypeSerializer.DeserializeBuffer(bytes, bytes.Length, new Packet_TagType());
        Assert.Equal("EntityTagSet", read.Code);
        // Tags may hold spare slots, so only the first TagsCount entries are compared.
        Assert.Equal(["unknown", "hostile", "flying"], read.Tags[..read.TagsCount]);

        var stream = new CitoMemoryStream();
        Packet_TagTypeSerializer.SerializeLengthDelimited(stream, packet);
        Packet_TagTypeSerializer.GetSize(packet);
        // The second message comes from SerializeWithSize, and the second read below expects it to
        // read back as a length-delimited message just like the first.
        Packet_TagTypeSerializer.SerializeWithSize(stream, packet);
        var reader = new CitoMemoryStream(stream.ToArray(), stream.GetLength());
        Assert.Equal(3, Packet_TagTypeSerializer.DeserializeLengthDelimitedNew(reader).TagsCount);
        Assert.Equal("flying", Packet_TagTypeSerializer.DeserializeLengthDelimitedNew(reader).Tags[2]);
    }

    [Fact]
    public void ServerLightLevelsAreWrittenAndReadBack()
    {
        var packet = new Packet_ServerLightLevels { SunBrightness = 24, WorldConfiguration = [1, 2, 3] };
        packet.BlockLightlevelsAdd(0);
        packet.BlockLightlevelsAdd(300);
        // 300 and 70000 take two and three varint bytes, so the reads must join several 7-bit
        // groups.
        packet.SunLightlevelsAdd(70000);

        byte[] bytes = Packet_ServerLightLevelsSerializer.SerializeToBytes(packet);
        var read = Packet_ServerLightLevelsSerializer.DeserializeBuffer(bytes, bytes.Length, new Packet_ServerLightLevels());
        Assert.Equal(24, read.SunBrightness);
        Assert.Equal([0, 300], read.BlockLightlevels[..read.BlockLightlevelsCount]);
        Assert.Equal([70000], read.SunLightlevels[..read.SunLightlevelsCount]);
        Assert.Equal([1, 2, 3], read.WorldConfiguration);

        var stream = new CitoMemoryStream();
        Packet_ServerLightLevelsSerializer.SerializeLengthDelimited(stream, packet);
        var reader = new CitoMemoryStream(stream.ToArray(), stream.GetLength());
        Assert.Equal(300, Packet_ServerLightLevelsSerializer.DeserializeLengthDelimitedNew(reader).BlockLightlevels[1]);
    }

    [Fact]
    public void TagsAreWrittenAndReadBack()
    {
        var packet = new Packet_Tags();
        packet.EntityTagsAdd("animal");
        packet.BlockTagsAdd("stone");
        packet.BlockTagsAdd("soil");
        packet.ItemTagsAdd("tool");

        byte[] bytes = Packet_TagsSerializer.SerializeToBytes(packet);
        var read = Packet_TagsSerializer.DeserializeBuffer(bytes, bytes.Length, new Packet_Tags());
        Assert.Equal(["animal"], read.EntityTags[..read.EntityTagsCount]);
        Assert.Equal(["stone", "soil"], read.BlockTags[..read.BlockTagsCount]);
        Assert.Equal(["tool"], read.ItemTags[..read.ItemTagsCount]);

        var stream = new CitoMemoryStream();
        Packet_TagsSerializer.GetSize(packet);
        Packet_TagsSerializer.SerializeWithSize(stream, packet);
        Packet_TagsSerializer.SerializeLengthDelimited(stream, packet);
        var reader = new CitoMemoryStream(stream.ToArray(), stream.GetLength());
        Assert.Equal("soil", Packet_TagsSerializer.DeserializeLengthDelimitedNew(reader).BlockTags[1]);
        Assert.Equal("tool", Packet_TagsSerializer.DeserializeLengthDelimitedNew(reader).ItemTags[0]);
    }

    [Fact]
    public void UnknownFieldsAreSkipped()
    {
        // Field 5 as a varint (300), field 6 as bytes, field 7 as fixed 32 bits, then the code.
        byte[] bytes = [40, 172, 2, 50, 2, 9, 9, 61, 1, 2, 3, 4, 10, 3, (byte)'a', (byte)'b', (byte)'c'];
        // The bytes 172, 2 read as 44 | 2 << 7 = 300. Each skipped field must consume exactly its
        // own bytes, or key 10 for the code would be misread.
        var read = Packet_TagTypeSerializer.DeserializeBuffer(bytes, bytes.Length, new Packet_TagType());
        Assert.Equal("abc", read.Code);
    }

    [Fact]
    public void ZeroKeyGivesNull()
    {
        byte[] bytes = [10, 1, (byte)'a', 0];
        // The test expects null here, even though a code field was read before the zero key.
        Assert.Null(Packet_TagsSerializer.Deserialize(new CitoMemoryStream(bytes, bytes.Length), new Packet_Tags()));
        // A stream holding only a zero key also gives null.
        Assert.Null(Packet_ServerLightLevelsSerializer.Deserialize(new CitoMemoryStream([0], 1), new Packet_ServerLightLevels()));
    }

    [Fact]
    public void LengthDelimitedReadLeavesTheStreamLength()
    {
        var packet = new Packet_Tags();
        packet.ItemTagsAdd("food");
        var stream = new CitoMemoryStream();
        Packet_TagsSerializer.SerializeLengthDelimited(stream, packet);
        // One extra byte after the message lets the test check where the read stops.
        stream.WriteByte(99);
        var reader = new CitoMemoryStream(stream.ToArray(), stream.GetLength());

        Packet_TagsSerializer.DeserializeLengthDelimitedNew(reader);
        // If the read had left the length capped at the message's end, ReadByte would give -1
        // instead of the 99 after it.
        Assert.Equal(stream.GetLength(), reader.GetLength());
        Assert.Equal(99, reader.ReadByte());
    }
}
