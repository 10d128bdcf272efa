/*
 * Tests for the tag registry, which serves as both a tag manager and a tag loader on the server
 * and client sides. Tag names are registered or loaded while the registry is open; the registry is
 * then locked; only after that can names be turned into tag sets and read back. A server's
 * registry can be sent to a client as a packet of names grouped by tag type, and the client then
 * gives each name the same id.
 */
using System;
using System.IO;
using Vintagestory.API.Common;
using Vintagestory.Common;
using Vintagestory.Server;
using Xunit;

public class TagTests
{
    [Fact]
    public void RegisteredNamesGoThroughASetAndBack()
    {
        var manager = new TagRegistryManager(EnumAppSide.Server);
        ITagsManager tags = manager;
        tags.RegisterEntityTags("animal", "hostile");
        tags.RegisterGeneralTags("stone");
        ((ITagLoader)manager).LockRegistry();

        // "ghost" was never registered, so it reads back as "unknown". It comes before "hostile"
        // even though it was asked for second, so names come back in id order, not in argument
        // order.
        Assert.Equal(["unknown", "hostile"], tags.GetEntityTags(tags.GetEntityTagSet("hostile", "ghost")));
        Assert.Equal(["stone"], tags.GetGeneralTags(tags.GetGeneralTagSet("stone")));
    }

    [Fact]
    public void AssetsLoadPerDomain()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        try
        {
            Directory.CreateDirectory(Path.Combine(folder, "game", "config"));
            // Item tags and block tags both land in the single "TagSet" list, in file order, after
            // "unknown".
            File.WriteAllText(Path.Combine(folder, "game", "config", "preloaded-tags.json"), """{"entityTags": ["animal"], "itemTags": ["tool"], "blockTags": ["stone"]}""");
            Directory.CreateDirectory(Path.Combine(folder, "broken", "config"));
            // "not-animal" is an invalid name. The test expects nothing from this domain to load,
            // so the valid "ghost" stays out too.
            File.WriteAllText(Path.Combine(folder, "broken", "config", "preloaded-tags.json"), """{"entityTags": ["ghost", "not-animal"]}""");
            ITagLoader loader = new TagRegistryManager(EnumAppSide.Server);

            // The core API is rooted at the temporary folder, so each subfolder is read as one
            // asset domain.
            loader.LoadTagsFromAssets(new ServerCoreAPI(folder));

            var loaded = loader.GetTagsForPacket();
            Assert.Equal(["unknown", "animal"], loaded["EntityTagSet"]);
            Assert.Equal(["unknown", "tool", "stone"], loaded["TagSet"]);
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void ClientGetsTheServersTagsUnderTheSameIds()
    {
        var server = new TagRegistryManager(EnumAppSide.Server);
        ((ITagsManager)server).RegisterEntityTags("animal", "hostile");
        ((ITagsManager)server).RegisterGeneralTags("stone", "tool");
        ((ITagLoader)server).LockRegistry();
        var client = new TagRegistryManager(EnumAppSide.Client);

        ((ITagLoader)client).LoadTagsFromPacket(((ITagLoader)server).GetTagsForPacket());
        ((ITagLoader)client).LockRegistry();

        Assert.Equal(((ITagsManager)server).GetEntityTagSet("hostile").GetIndexes(), ((ITagsManager)client).GetEntityTagSet("hostile").GetIndexes());
        Assert.Equal(((ITagsManager)server).GetGeneralTagSet("tool", "stone").GetIndexes(), ((ITagsManager)client).GetGeneralTagSet("tool", "stone").GetIndexes());
    }

    /// <summary>
    /// Each case breaks a single rule: an upper-case letter, a double hyphen, too short a name, a
    /// trailing hyphen, or a "not-" prefix. "wood" is valid, so the throw must come from the second
    /// name.
    /// </summary>
    [Theory]
    [InlineData("Stone")]
    [InlineData("st--one")]
    [InlineData("st")]
    [InlineData("stone-")]
    [InlineData("not-stone")]
    public void InvalidTagsAreRefused(string tag)
    {
        ITagsManager tags = new TagRegistryManager(EnumAppSide.Server);
        Assert.Throws<InvalidOperationException>(() => tags.RegisterGeneralTags("wood", tag));
    }

    [Fact]
    public void RegisteringOnTheClientIsRefused()
    {
        ITagsManager tags = new TagRegistryManager(EnumAppSide.Client);
        Assert.Throws<ArgumentException>(() => tags.RegisterEntityTags("animal"));
    }

    [Fact]
    public void RegisteringAfterTheLockIsRefused()
    {
        var manager = new TagRegistryManager(EnumAppSide.Server);
        ((ITagLoader)manager).LockRegistry();
        Assert.Throws<ArgumentException>(() => ((ITagsManager)manager).RegisterGeneralTags("stone"));
        // Once the registry is locked, new tag types are refused as well as new names.
        Assert.Throws<ArgumentException>(() => manager.RegisterTagType<TagSet>());
    }

    [Fact]
    public void AskingForASetBeforeTheLockIsRefused()
    {
        ITagsManager tags = new TagRegistryManager(EnumAppSide.Server);
        tags.RegisterGeneralTags("stone");
        Assert.Throws<ArgumentException>(() => tags.GetGeneralTagSet("stone"));
    }

    [Fact]
    public void UnknownTagTypeInAPacketIsRefused()
    {
        ITagLoader client = new TagRegistryManager(EnumAppSide.Client);
        // "BlockTagSet" is not a tag type the client knows, so the whole packet is refused.
        Assert.Throws<InvalidOperationException>(() => client.LoadTagsFromPacket(new() { ["BlockTagSet"] = ["stone"] }));
    }
}
