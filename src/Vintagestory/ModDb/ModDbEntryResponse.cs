namespace Vintagestory.ModDb;

/// <summary>
/// Adds the single mod entry carried by a mod database response.
/// </summary>
public class ModDbEntryResponse: ModDbResponse
{
	public ModDbEntry Mod;
}
