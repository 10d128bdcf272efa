/*
 * Keeps one TagRegistry per tag set type and controls when tags may be registered or looked up.
 * Each registry can be reached in two ways: by its closed generic type, for the typed methods, and
 * by the tag set's type name, for the string-keyed asset and packet paths. A single flag splits
 * the manager's lifetime in two: before LockRegistry, registering is allowed and GetTagSet and
 * GetTags throw; after it, registering throws and lookups work. Tags come from code through
 * RegisterTags and from assets, and GetTagsForPacket exports them. LoadTagsFromPacket feeds such
 * lists straight into the registries, which also works on a client, where RegisterTags throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vintagestory.API.Common;
using Vintagestory.API.Server;

namespace Vintagestory.Common;

public sealed partial class TagRegistryManager : ITagsManager, ITagTypeRegistry, ITagLoader
{
    /// <summary>
    /// Asset path read through GetMany by LoadTagsFromAssets; each result is logged with the domain
    /// it came from.
    /// </summary>
    public const string TagsAssetPath = "config/preloaded-tags";
    
    /// <summary>
    /// Keyed by the TagRegistry&lt;T&gt; type; registriesByTagType holds the same objects keyed by
    /// the tag set type's Name.
    /// </summary>
    private readonly Dictionary<Type, object> registries = new();
    private readonly Dictionary<string, object> registriesByTagType = new();
    
    private readonly EnumAppSide side;

    /// <summary>
    /// Only lower-case ASCII letters, digits and dashes pass HasRestrictedCharacters.
    /// </summary>
    private readonly char[] allowedCharacters = 
    [
        'a', 'b', 'c', 'd', 'e', 'f', 'g', 'h', 'i', 'j', 'k', 'l', 'm', 'n', 'o', 'p', 'q', 'r', 's', 't', 'u', 'v', 'w', 'x', 'y', 'z',
        '-', '0', '1', '2', '3', '4', '5', '6', '7', '8', '9'
    ];
    
    /// <summary>
    /// False during loading and set by LockRegistry; nothing here sets it back.
    /// </summary>
    private bool restrictNewTags = false;

    public TagRegistryManager(EnumAppSide side)
    {
        this.side = side;
        RegisterDefaultTagTypes();
    }
    
    /// <summary>
    /// Skips the ready check that GetTagSet makes, so it also works before the lock; an
    /// unregistered tag set type throws KeyNotFoundException from the dictionary indexer.
    /// </summary>
    public TTagSet GetTagSetUnsafe<TTagSet>(params string[] tags) where TTagSet : ITagSet
    {
        return (registries[typeof(TagRegistry<TTagSet>)] as TagRegistry<TTagSet>
                ?? throw new InvalidOperationException("Error when casting tag registry to '" + Logger.GetTypeName(typeof(TagRegistry<TTagSet>)) + "'"))
            .GetTagSet(tags);
    }
    
    public IEnumerable<string> GetTagsUnsafe<TTagSet>(TTagSet array) where TTagSet : ITagSet
    {
        return (registries[typeof(TagRegistry<TTagSet>)] as TagRegistry<TTagSet>
                ?? throw new InvalidOperationException("Error when casting tag registry to '" + Logger.GetTypeName(typeof(TagRegistry<TTagSet>)) + "'"))
            .GetTags(array);
    }

    /// <summary>
    /// Rules are checked in order: allowed characters only, no "--", at least 3 characters, and no
    /// dash at either end. "Stone" fails the first rule, "a--b" the second, "ab" the third and
    /// "-ab" the fourth. The length check runs before the end check, so an empty name throws there
    /// instead of failing at tag[0].
    /// </summary>
    private void ValidateTags(string[] tags)
    {
        var invalids = tags.Where(HasRestrictedCharacters);
        if (invalids.Any())
        {
            var invalidsString = invalids.Aggregate((f, s) => f + ", " + s);
            throw new InvalidOperationException("Tags can contain only lower case characters, digits and dashes, invalid tags: " + invalidsString);
        }

        invalids = tags.Where(tag => tag.Contains("--"));
        if (invalids.Any())
        {
            var invalidsString = invalids.Aggregate((f, s) => f + ", " + s);
            throw new InvalidOperationException("Tags can not contain two consecutive dashes '--', invalid tags: " + invalidsString);
        }

        invalids = tags.Where(tag => tag.Length < 3);
        if (invalids.Any())
        {
            throw new InvalidOperationException("Tags should be at least 3 characters long");
        }

        invalids = tags.Where(tag => tag[0] == '-' || tag[^1] == '-');
        if (invalids.Any())
        {
            var invalidsString = invalids.Aggregate((f, s) => f + ", " + s);
            throw new InvalidOperationException("Tags can not start or end with a dash, invalid tags: " + invalidsString);
        }
    }
    
    private bool HasRestrictedCharacters(string tag)
    {
        return tag.Any(character => !allowedCharacters.Contains(character));
    }
    
    private TagRegistry<TTagSet> GetRegistry<TTagSet>() where TTagSet : ITagSet
    {
        return (registries[typeof(TagRegistry<TTagSet>)] as TagRegistry<TTagSet>
                ?? throw new InvalidOperationException("Error when casting tag registry to '" + Logger.GetTypeName(typeof(TagRegistry<TTagSet>)) + "'"));
    }

    private void RegisterDefaultTagTypes()
    {
        RegisterTagType<EntityTagSet>();
        RegisterTagType<TagSet>();
    }
    
    /// <summary>
    /// A tag type is named after its tag set type; assets and packets use that name.
    /// </summary>
    public void RegisterTagType<TTagSet>() where TTagSet : ITagSet
    {
        // Keyed by the simple type name, so registering the same type twice, or two types with
        // equal names, makes Dictionary.Add throw.
        var tagType = typeof(TTagSet).Name;
        CheckIfRestricted(tagType, "Tried to register tag type", null);
        var registry = new TagRegistry<TTagSet>(tagType);
        registries.Add(typeof(TagRegistry<TTagSet>), registry);
        registriesByTagType.Add(tagType, registry);
    }

    public void RegisterTags<TTagSet>(params string[] tags) where TTagSet : ITagSet
    {
        var tagType = typeof(TTagSet).Name;
        // Client side is rejected first, then the lock, then the name rules; the registry itself
        // then applies the inverse prefix, duplicate and limit rules.
        CheckAppSide(tagType, "Tried to register tags", tags);
        CheckIfRestricted(tagType, "Tried to register tags", tags);
        ValidateTags(tags);
        GetRegistry<TTagSet>().RegisterTags(tags);
    }

    public TTagSet GetTagSet<TTagSet>(params string[] tags) where TTagSet : ITagSet
    {
        // Throws until LockRegistry has run.
        CheckIfReady(typeof(TTagSet).Name, "Tried to get tag set", tags);
        return GetRegistry<TTagSet>().GetTagSet(tags);
    }

    public IEnumerable<string> GetTags<TTagSet>(TTagSet array) where TTagSet : ITagSet
    {
        CheckIfReady(typeof(TTagSet).Name, "Tried to get tags", null);
        return GetRegistry<TTagSet>().GetTags(array);
    }

    private void CheckIfRestricted(string tagType, string action, string[] tags)
    {
        if (restrictNewTags)
        {
            if (tags == null)
                throw new ArgumentException(action + ". In '" + tagType + "' registry, but this is too late in loading process, you can no longer register new tags or tag types.", nameof(tagType));
            else
            {
                // Aggregate throws on an empty sequence, so an empty array is shown as "-".
                var tagsString = tags.Length == 0 ? "-" : tags.Aggregate((f, s) => f + ", " + s);
                throw new ArgumentException($"{action}. Tags: {tagsString}. In '{tagType}' registry, but this is too late in loading process, you can no longer register new tags or tag types.", nameof(tagType));
            }
        }
    }

    private void CheckAppSide(string tagType, string action, string[] tags)
    {
        // Only the client is blocked; a server instance passes this check.
        if (side == EnumAppSide.Client)
        {
            if (tags == null)
                throw new ArgumentException(action + ". In '" + tagType + "' registry, you can not register new tags or tag types on client side.", nameof(tagType));
            else
            {
                var tagsString = tags.Length == 0 ? "-" : tags.Aggregate((f, s) => f + ", " + s);
                throw new ArgumentException($"{action}. Tags: {tagsString}. In '{tagType}' registry, you can not register new tags or tag types on client side.", nameof(tagType));
            }
        }
    }
    
    private void CheckIfReady(string tagType, string action, string[] tags)
    {
        if (!restrictNewTags)
        {
            if (tags == null)
                throw new ArgumentException(action + ". In '" + tagType + "' registry, but this is too early in loading process, registry is not ready, new tags can still be loaded.", nameof(tagType));
            else
            {
                var tagsString = tags.Length == 0 ? "-" : tags.Aggregate((f, s) => f + ", " + s);
                throw new ArgumentException($"{action}. Tags: {tagsString}. In '{tagType}' registry, but this is too early in loading process, registry is not ready, new tags can still be loaded.", nameof(tagType));
            }
        }
    }
    
    #region Interface implementation
    
    void ITagLoader.LoadTagsFromAssets(ICoreServerAPI api)
    {
        // Asset tags go straight to the registry, skipping ValidateTags and the side and lock
        // checks, so only the registry's own rules apply. Errors are caught per asset source, so
        // one failing source is logged and the others still load.
        foreach (var (source, preloadedTagsStructure) in api.Assets.GetMany<PreloadedTagsStructure>(api.Logger, TagsAssetPath))
        {
            try
            {
                foreach (var (tagType, tags) in preloadedTagsStructure.Tags)
                {
                    // An unknown tag type is only logged here, and the loaded count below is still
                    // reported for it.
                    if (registriesByTagType.TryGetValue(tagType, out var obj))
                    {
                        (obj as ITagRegistry)?.RegisterTags(tags);
                    }
                    else
                    {
                        api.Logger.Notification("(LoadTagsFromAssets) Unable to get '" + tagType + "' tag registry");
                    }

                    api.Logger.Notification($"Loaded {tags.Length} tags of type '{tagType}' from '{source.Domain}' domain");
                    if (tags.Length != 0)
                    {
                        var tagsString = tags.Aggregate((first, second) => first + ", " + second);
                        api.Logger.VerboseDebug($"Loaded {tags.Length} tags of type '{tagType}' from '{source.Domain}' domain: {tagsString}");
                    }
                }
            }
            catch (Exception e)
            {
                api.Logger.Error($"Error while loading tags from domain '{source.Domain}': \n{e}");
            }
        }
    }

    void ITagLoader.LoadTagsFromPacket(Dictionary<string, string[]> tags)
    {
        foreach (var (tagType, tagsToRegister) in tags)
        {
            // This also bypasses the side check, so a client can fill its registries this way; an
            // unknown tag type throws, leaving types handled earlier in the loop already
            // registered.
            if (registriesByTagType.TryGetValue(tagType, out var obj))
            {
                (obj as ITagRegistry)?.RegisterTags(tagsToRegister);
            }
            else
            {
                throw new InvalidOperationException("(LoadTagsFromPacket) Unable to get '" + tagType + "' tag registry");
            }
        }
    }

    Dictionary<string, string[]> ITagLoader.GetTagsForPacket()
    {
        var dictionary = new Dictionary<string, string[]>();
        foreach (var record in registriesByTagType)
        {
            var tagType = record.Key;
            var registry = record.Value;
            // Every registered tag type gets an entry, with an empty array if the stored object is
            // not an ITagRegistry.
            dictionary.Add(tagType, (registry as ITagRegistry)?.GetAllTags() ?? Array.Empty<string>());
        }
        return dictionary;
    }

    void ITagLoader.LockRegistry()
    {
        // After this, RegisterTags and RegisterTagType throw, while GetTagSet and GetTags start
        // working.
        this.restrictNewTags = true;
    }
    
    #endregion

    #region ITagsManager implementation

    /// <summary>
    /// Entity tags go to the EntityTagSet registry and general tags to the TagSet registry, both
    /// created by the constructor.
    /// </summary>
    void ITagsManager.RegisterEntityTags(params string[] tags) => RegisterTags<EntityTagSet>(tags);
    
    void ITagsManager.RegisterGeneralTags(params string[] tags) => RegisterTags<TagSet>(tags);
    
    EntityTagSet ITagsManager.GetEntityTagSet(params string[] tags) => GetTagSet<EntityTagSet>(tags);
    
    TagSet ITagsManager.GetGeneralTagSet(params string[] tags) => GetTagSet<TagSet>(tags);
    
    IEnumerable<string> ITagsManager.GetEntityTags(EntityTagSet array) => GetTags(array);
    
    IEnumerable<string> ITagsManager.GetGeneralTags(TagSet array) => GetTags(array);

    #endregion
}
