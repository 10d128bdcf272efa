namespace Vintagestory.ModDb;

/// <summary>
/// Base of the catalogue's replies.
/// </summary>
public class ModDbResponse
{
}
