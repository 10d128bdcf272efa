// The game server's part, and no more: loads the shipped tag asset and syncs the tags to a
// client, then connects the players named on the command line (the first is the admin at the
// console) and hands each typed chat line to its command.
using System;
using System.Collections.Generic;
using System.IO;
using Vintagestory.API.Common;
using Vintagestory.Common;
using Vintagestory.Server;

ITagLoader serverTags = new TagRegistryManager(EnumAppSide.Server);
serverTags.LoadTagsFromAssets(new ServerCoreAPI(Path.Combine(AppContext.BaseDirectory, "assets")));
serverTags.LockRegistry();

var received = new Dictionary<string, string[]>();
foreach (var (tagType, tags) in serverTags.GetTagsForPacket())
{
    var packet = new Packet_TagType();
    packet.SetCode(tagType);
    packet.SetTags(tags);
    byte[] bytes = Packet_TagTypeSerializer.SerializeToBytes(packet);
    var read = Packet_TagTypeSerializer.DeserializeBuffer(bytes, bytes.Length, new Packet_TagType());
    received[read.Code] = read.Tags[..read.TagsCount];
}
ITagLoader clientTags = new TagRegistryManager(EnumAppSide.Client);
clientTags.LoadTagsFromPacket(received);
clientTags.LockRegistry();
foreach (var (tagType, tags) in clientTags.GetTagsForPacket())
{
    Console.WriteLine($"Client holds {tagType} tags: {string.Join(", ", tags)}");
}

var server = new ServerMain();
ServerPlayer admin = null;
foreach (var name in args)
{
    var uid = Guid.NewGuid().ToString();
    AuthServerComm.Accounts[name] = uid;
    var player = server.Join(name, uid, admin == null ? 99999 : 0).Player;
    admin ??= player;
}
if (admin == null)
{
    Console.WriteLine("Usage: dotnet run --project example -- ADMIN [PLAYER ...], then chat lines such as /ban NAME [REASON] or /clear");
    return;
}

var commands = new Dictionary<string, BaseServerChatCommandDelegateProvider>
{
    ["ban"] = new CmdBan(server),
    ["clear"] = new CmdClear(server)
};
string line;
while ((line = Console.ReadLine()) != null)
{
    var words = new CmdArgs(line.TrimStart('/'));
    if (words.Length == 0) continue;
    var command = words.PopWord();
    Console.WriteLine($"{admin.PlayerName}: {line}");
    if (commands.TryGetValue(command, out var handler)) handler.Handle(admin, 0, words);
    else Console.WriteLine($"No such command: /{command}");
    server.ProcessMainThreadTasks();
}
