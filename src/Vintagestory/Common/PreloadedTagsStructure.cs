namespace Vintagestory.Common;

public class PreloadedTagsStructure
{
	/// <summary>
	/// Empty arrays by default so readers need no null checks.
	/// </summary>
	public string[] EntityTags = [];
    public string[] ItemTags = [];
    public string[] BlockTags = [];
}
