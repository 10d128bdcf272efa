// Stand-in for the game server (ServerMain and what hangs off it), which is not rebuilt here: only
// the members that this project's code calls, and the few ways in that its host needs (players
// joining, running the queued main thread tasks).
using System;
using System.Collections.Generic;
using Vintagestory.API.Common;
using Vintagestory.API.Server;

namespace Vintagestory.Server
{
    public class ServerMain
    {
        public readonly List<ConnectedClient> Clients = new();
        public readonly PlayerDataManager PlayerDataManager = new();
        private readonly Queue<Action> mainThreadTasks = new();

        /// <summary>
        /// A player logs in: the server keeps their data and connects them.
        /// </summary>
        public ConnectedClient Join(string playerName, string playerUid, int privilegeLevel)
        {
            PlayerDataManager.PlayerDataByName[playerName] = new ServerPlayerData(playerUid, privilegeLevel);
            var client = new ConnectedClient(new ServerPlayer(playerName, playerUid));
            Clients.Add(client);
            return client;
        }

        public void EnqueueMainThreadTask(Action task) => mainThreadTasks.Enqueue(task);

        /// <summary>
        /// What the main thread does once a tick: runs the queued tasks.
        /// </summary>
        public void ProcessMainThreadTasks()
        {
            while (mainThreadTasks.TryDequeue(out var task)) task();
        }

        public ConnectedClient GetClientByUID(string playerUid) => Clients.Find(client => client.Player.PlayerUID == playerUid);

        public void DisconnectPlayer(ConnectedClient client, string othersMessage, string hisMessage)
        {
            Clients.Remove(client);
            client.Player.SendMessage(0, hisMessage, EnumChatType.Notification);
            foreach (var other in Clients) other.Player.SendMessage(0, othersMessage, EnumChatType.Notification);
        }
    }

    public record ServerPlayerData(string PlayerUID, int PrivilegeLevel);

    public record PlayerBan(string PlayerName, string PlayerUID, string ByPlayerName, string Reason, DateTime? UntilDate);

    public class PlayerDataManager
    {
        public readonly Dictionary<string, ServerPlayerData> PlayerDataByName = new();
        public readonly List<PlayerBan> BannedPlayers = new();

        public void BanPlayer(string playerName, string playerUid, string byPlayerName, string reason, DateTime? untilDate)
        {
            BannedPlayers.Add(new PlayerBan(playerName, playerUid, byPlayerName, reason, untilDate));
        }
    }

    public class ConnectedClient(ServerPlayer player)
    {
        public ServerPlayer Player { get; } = player;
    }

    /// <summary>
    /// Keeps what the player is told, and writes it to the console.
    /// </summary>
    public class ServerPlayer(string playerName, string playerUid) : IServerPlayer
    {
        public string PlayerName { get; } = playerName;
        public string PlayerUID { get; } = playerUid;
        public readonly PlayerInventoryManager InventoryManager = new();
        public readonly List<string> Messages = new();

        public void SendMessage(int groupId, string message, EnumChatType chatType)
        {
            Messages.Add(message);
            Console.WriteLine($"[to {PlayerName}, {chatType}] {message}");
        }
    }

    /// <summary>
    /// The player's inventories by name, each a list of item codes.
    /// </summary>
    public class PlayerInventoryManager
    {
        public readonly Dictionary<string, List<string>> Inventories = new();

        public void DiscardAll()
        {
            foreach (var inventory in Inventories.Values) inventory.Clear();
        }
    }

    /// <summary>
    /// The server's API as the server hands it to its parts: a console logger and an assets folder.
    /// </summary>
    public class ServerCoreAPI(string assetsFolder) : ICoreServerAPI
    {
        public ILogger Logger { get; } = new Logger();
        public AssetManager Assets { get; } = new AssetManager(assetsFolder);
    }
}
