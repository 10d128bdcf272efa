/*
 * Maps tag names to ushort ids and back for one tag set type. The constructor reserves id 0 for
 * the name "unknown", and each new name gets the list's count at the time as its id, so ids follow
 * registration order. Lookups do not fail: an unregistered name becomes id 0 and an id past the
 * list's end reads as "unknown".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vintagestory.API.Common;

namespace Vintagestory.Common
{
    public partial class TagRegistry<TTagSet> : ITagRegistry<TTagSet>, ITagRegistry where TTagSet : ITagSet
    {
        /// <summary>
        /// As lower limit will generally be more than enough (and to limit memory and disk size), limiting tags to <see cref="ushort.MaxValue"/>.
        /// </summary>
        public const ulong TagsNumberLimit = ushort.MaxValue;
        
        public readonly string DebugTagTypeName;
        /// <summary>
        /// Names starting with this prefix are rejected by RegisterTags.
        /// </summary>
        public const string TagInversePrefix = "not-";
        
        public const string UnknownTagName = "unknown";
        public const ushort UnknownTagIndex = 0;
        
        /// <summary>
        /// Indexed by id; indexes maps each name back to its id, and both are updated together so
        /// they stay inverses.
        /// </summary>
        private readonly List<string> tags = new();
        private readonly API.Datastructures.OrderedDictionary<string, ushort> indexes = new();

        public TagRegistry(string debugTagTypeName)
        {
            DebugTagTypeName = debugTagTypeName;
            tags.Add(UnknownTagName);
            indexes.Add(UnknownTagName, UnknownTagIndex);
        }

        public void RegisterTags(params string[] tags)
        {
            var newTags = new List<string>();
            // This first pass checks every name and drops duplicates, both already registered ones
            // and repeats within the call, before anything is added, so a prefix error leaves the
            // registry unchanged.
            foreach (var tag in tags)
            {
                if (tag.StartsWith(TagInversePrefix))
                {
                    throw new InvalidOperationException($"Error when registering '{DebugTagTypeName}' tag '{tag}': tag cannot start with inverse prefix '{TagInversePrefix}'.");
                }
                
                if (this.tags.Contains(tag) || newTags.Contains(tag)) continue;
                newTags.Add(tag);
            }
            foreach (var tag in newTags)
            {
                var id = (ushort)this.tags.Count;
                // Ids run from 0 to 65534; if the limit is hit partway, tags added earlier in this
                // call stay registered.
                if (id >= TagsNumberLimit)
                {
                    throw new InvalidOperationException($"Error when registering '{DebugTagTypeName}' tags: {tags.Aggregate((first, second) => first + ", " + second)}.\nCannot register more than {TagsNumberLimit} tags of type '{DebugTagTypeName}'. The registry is full.");
                }
                
                this.tags.Add(tag);
                indexes.Add(tag, id);
            }
        }

        public TTagSet GetTagSet(params string[] tags)
        {
            // Unregistered names turn into index 0, so a set built from one known and one unknown
            // name holds that name's id plus 0.
            return (TTagSet)TTagSet.FromIndexes(tags.Select(TryGetIndex));
        }

        public IEnumerable<string> GetTags(TTagSet array)
        {
            var indexes = array.GetIndexes();
            // Distinct collapses repeats, including several out-of-range ids that all read as
            // "unknown".
            return indexes.Select(TryGetTag).Distinct();
        }
        
        public string[] GetAllTags()
        {
            // Returns a copy in id order with "unknown" first; registering it into a fresh
            // registry skips "unknown" as present and gives every other name the same id.
            return tags.ToArray();
        }

        private ushort TryGetIndex(string tag)
        {
            if (indexes.TryGetValue(tag, out var result)) return result;
            return UnknownTagIndex;
        }
        
        private string TryGetTag(ushort id)
        {
            if (tags.Count <= id) return UnknownTagName;
            return tags[id];
        }
    }
}
