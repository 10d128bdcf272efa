/// <summary>
/// Carries entity, block and item tag strings, each list kept as an array with its own count and
/// capacity fields beside it. Each Add grows its array only when the count reaches the capacity,
/// doubling from 1: three adds to an empty list take the capacity to 1, then 2, then 4, leaving one
/// slot unused.
/// </summary>
public class Packet_Tags
{
    public string[] EntityTags;
    public string[] BlockTags;
    public string[] ItemTags;

    /// <summary>
    /// The arrays may be larger than their counts. Only the first count entries are tags.
    /// </summary>
    public int EntityTagsCount;
    public int EntityTagsLength;
    public int BlockTagsCount;
    public int BlockTagsLength;
    public int ItemTagsCount;
    public int ItemTagsLength;

    public int size;

    public void EntityTagsAdd(string value)
    {
        // Capacity doubles when full, starting from 1.
        if (EntityTagsCount >= EntityTagsLength)
        {
            EntityTagsLength = EntityTagsLength == 0 ? 1 : EntityTagsLength * 2;
            // Array.Resize keeps the tags already added, and on a null array it makes a new one.
            System.Array.Resize(ref EntityTags, EntityTagsLength);
        }
        EntityTags[EntityTagsCount++] = value;
    }

    public void BlockTagsAdd(string value)
    {
        if (BlockTagsCount >= BlockTagsLength)
        {
            BlockTagsLength = BlockTagsLength == 0 ? 1 : BlockTagsLength * 2;
            System.Array.Resize(ref BlockTags, BlockTagsLength);
        }
        BlockTags[BlockTagsCount++] = value;
    }

    public void ItemTagsAdd(string value)
    {
        if (ItemTagsCount >= ItemTagsLength)
        {
            ItemTagsLength = ItemTagsLength == 0 ? 1 : ItemTagsLength * 2;
            System.Array.Resize(ref ItemTags, ItemTagsLength);
        }
        ItemTags[ItemTagsCount++] = value;
    }

    internal void InitializeValues() {
    }
}
