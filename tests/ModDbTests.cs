/*
 * Reads a catalogue entry reply from JSON with Newtonsoft.Json, checking that lower-case keys such
 * as modid and modversion fill the mod's and release's properties, including the release's tag
 * list.
 */
using Newtonsoft.Json;
using Vintagestory.ModDb;
using Xunit;

public class ModDbTests
{
    [Fact]
    public void CatalogueReplyReadsFromJson()
    {
        var reply = JsonConvert.DeserializeObject<ModDbEntryResponse>(
            """{"mod": {"modid": 3, "name": "Carry", "releases": [{"filename": "carry.zip", "modversion": "1.2.0", "tags": ["1.20.0"]}]}}""");

        Assert.Equal(3, reply.Mod.ModId);
        Assert.Equal("Carry", reply.Mod.Name);
        var release = Assert.Single(reply.Mod.Releases);
        Assert.Equal("carry.zip", release.Filename);
        Assert.Equal("1.2.0", release.ModVersion);
        Assert.Equal(["1.20.0"], release.Tags);
    }
}
