using System.Collections.Generic;
using Vintagestory.API.Common;

namespace Vintagestory.Common;

public class PreloadedTagsStructure
{
	/// <summary>
	/// Empty arrays by default so readers need no null checks.
	/// </summary>
	public string[] EntityTags = [];
    public string[] ItemTags = [];
    public string[] BlockTags = [];

    /// <summary>
    /// The tags by the tag type they go to: entity tags to the entity tag type, item and block
    /// tags to the general one.
    /// </summary>
    public Dictionary<string, string[]> Tags => new()
    {
        [nameof(EntityTagSet)] = EntityTags,
        [nameof(TagSet)] = [.. ItemTags, .. BlockTags]
    };
}
