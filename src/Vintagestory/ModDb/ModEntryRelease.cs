namespace Vintagestory.ModDb;

/// <summary>
/// Describes one release of a mod: its file, tags, version and mod id.
/// </summary>
public class ModEntryRelease
{
    public string Filename;
    public string Fileid;
    public string[] Tags;
    public string ModVersion;
    public string ModIdStr;
    public bool HostedModeAllow;
}
