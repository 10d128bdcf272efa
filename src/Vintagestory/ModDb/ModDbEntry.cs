/*
 * Holds one mod's database record, including its name, logo, text and releases.
 */
namespace Vintagestory.ModDb;

public class ModDbEntry
{
    public int ModId;
    public string Name;
    public string LogoFilename;
    public string Text;
    public ModEntryRelease[] Releases;
    public string Side;
}
