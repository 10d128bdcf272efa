// Stand-in for the game's API library, which no package registry serves: only the members that
// this project's code calls, doing their work for real where they have any.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Vintagestory.API.Server;

namespace Vintagestory.API.Common
{
    public enum EnumAppSide
    {
        Server,
        Client
    }

    public enum EnumChatType
    {
        CommandSuccess,
        CommandError,
        Notification
    }

    /// <summary>
    /// A set of tag ids of one tag type.
    /// </summary>
    public interface ITagSet
    {
        IEnumerable<ushort> GetIndexes();

        /// <summary>
        /// Lets a generic tag registry make a set of its own type from ids.
        /// </summary>
        static abstract ITagSet FromIndexes(IEnumerable<ushort> indexes);
    }

    /// <summary>
    /// Ids of general (item and block) tags.
    /// </summary>
    public class TagSet : ITagSet
    {
        private readonly SortedSet<ushort> indexes;
        private TagSet(IEnumerable<ushort> indexes) { this.indexes = new SortedSet<ushort>(indexes); }
        public IEnumerable<ushort> GetIndexes() => indexes;
        public static ITagSet FromIndexes(IEnumerable<ushort> indexes) => new TagSet(indexes);
    }

    /// <summary>
    /// Ids of entity tags.
    /// </summary>
    public class EntityTagSet : ITagSet
    {
        private readonly SortedSet<ushort> indexes;
        private EntityTagSet(IEnumerable<ushort> indexes) { this.indexes = new SortedSet<ushort>(indexes); }
        public IEnumerable<ushort> GetIndexes() => indexes;
        public static ITagSet FromIndexes(IEnumerable<ushort> indexes) => new EntityTagSet(indexes);
    }

    public interface ITagRegistry
    {
        void RegisterTags(params string[] tags);
        string[] GetAllTags();
    }

    public interface ITagRegistry<TTagSet> where TTagSet : ITagSet
    {
        TTagSet GetTagSet(params string[] tags);
        IEnumerable<string> GetTags(TTagSet array);
    }

    public interface ITagTypeRegistry
    {
        void RegisterTagType<TTagSet>() where TTagSet : ITagSet;
    }

    public interface ITagsManager
    {
        void RegisterEntityTags(params string[] tags);
        void RegisterGeneralTags(params string[] tags);
        EntityTagSet GetEntityTagSet(params string[] tags);
        TagSet GetGeneralTagSet(params string[] tags);
        IEnumerable<string> GetEntityTags(EntityTagSet array);
        IEnumerable<string> GetGeneralTags(TagSet array);
    }

    public interface ITagLoader
    {
        void LoadTagsFromAssets(ICoreServerAPI api);
        void LoadTagsFromPacket(Dictionary<string, string[]> tags);
        Dictionary<string, string[]> GetTagsForPacket();
        void LockRegistry();
    }

    public interface ILogger
    {
        void Notification(string message);
        void VerboseDebug(string message);
        void Error(string message);
    }

    /// <summary>
    /// Writes to the console.
    /// </summary>
    public class Logger : ILogger
    {
        public void Notification(string message) => Console.WriteLine("[Notification] " + message);
        public void VerboseDebug(string message) => Console.WriteLine("[VerboseDebug] " + message);
        public void Error(string message) => Console.WriteLine("[Error] " + message);

        /// <summary>
        /// A type's name as written in C#, such as TagRegistry&lt;TagSet&gt;.
        /// </summary>
        public static string GetTypeName(Type type)
        {
            if (!type.IsGenericType) return type.Name;
            return type.Name[..type.Name.IndexOf('`')] + "<" + string.Join(", ", type.GetGenericArguments().Select(GetTypeName)) + ">";
        }
    }

    public record AssetLocation(string Domain, string Path)
    {
        public override string ToString() => Domain + ":" + Path;
    }

    /// <summary>
    /// The assets of a folder that holds one folder a domain.
    /// </summary>
    public class AssetManager(string assetsFolder)
    {
        /// <summary>
        /// Reads each JSON asset whose path in its domain begins so; an asset that does not read
        /// is logged and left out.
        /// </summary>
        public Dictionary<AssetLocation, T> GetMany<T>(ILogger logger, string pathBegins)
        {
            var assets = new Dictionary<AssetLocation, T>();
            foreach (var domainFolder in Directory.GetDirectories(assetsFolder))
            {
                foreach (var file in Directory.GetFiles(domainFolder, "*.json", SearchOption.AllDirectories))
                {
                    var location = new AssetLocation(System.IO.Path.GetFileName(domainFolder), System.IO.Path.GetRelativePath(domainFolder, file).Replace('\\', '/'));
                    if (!location.Path.StartsWith(pathBegins)) continue;
                    try
                    {
                        assets.Add(location, JsonConvert.DeserializeObject<T>(File.ReadAllText(file)));
                    }
                    catch (JsonException e)
                    {
                        logger.Error($"Unable to read asset '{location}': {e.Message}");
                    }
                }
            }
            return assets;
        }
    }

    /// <summary>
    /// The words of a chat command after the command's name.
    /// </summary>
    public class CmdArgs(string words)
    {
        private readonly Queue<string> words = new(words.Split(' ', StringSplitOptions.RemoveEmptyEntries));

        public int Length => words.Count;

        public string PopWord() => words.Dequeue();

        public string PopAll()
        {
            var all = string.Join(" ", words);
            words.Clear();
            return all;
        }
    }
}

namespace Vintagestory.API.Datastructures
{
    public class OrderedDictionary<TKey, TValue> : System.Collections.Generic.OrderedDictionary<TKey, TValue>
    {
    }
}

namespace Vintagestory.API.Config
{
    public static class Lang
    {
        /// <summary>
        /// Formats the text as given.
        /// </summary>
        public static string Get(string format, params object[] args) => string.Format(format, args);
    }
}

namespace Vintagestory.API.Server
{
    using Vintagestory.API.Common;

    public interface ICoreServerAPI
    {
        ILogger Logger { get; }
        AssetManager Assets { get; }
    }

    public interface IServerPlayer
    {
        string PlayerName { get; }
        string PlayerUID { get; }
        void SendMessage(int groupId, string message, EnumChatType chatType);
    }
}
