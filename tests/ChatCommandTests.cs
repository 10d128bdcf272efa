/*
 * Drives the ban and clear chat commands against a ServerMain with a connected admin, checking
 * what ends up in the ban list, the client list and each player's messages. xUnit builds a fresh
 * instance, and so a fresh server and admin, for each test. The account map in AuthServerComm is
 * static, so its entries are shared across all tests. The tests expect a ban's effects only after
 * the queued main thread tasks have run, which is why Ban runs them after Handle.
 */
using System;
using Vintagestory.API.Common;
using Vintagestory.Server;
using Xunit;

public class ChatCommandTests
{
    private readonly ServerMain server = new();
    private readonly ServerPlayer admin;

    public ChatCommandTests()
    {
        // 99999 is also the level BanOfAnEqualPrivilegeIsRefused gives its target, so that
        // target's level is not below the issuer's.
        admin = Connect("Admin", 99999).Player;
    }

    private ConnectedClient Connect(string name, int privilegeLevel)
    {
        // The same uid goes into the account map, which name resolution reads, and into the joined
        // player's data, so the two agree.
        AuthServerComm.Accounts[name] = "uid-" + name;
        return server.Join(name, "uid-" + name, privilegeLevel);
    }

    private void Ban(string args)
    {
        new CmdBan(server).Handle(admin, 0, new CmdArgs(args));
        server.ProcessMainThreadTasks();
    }

    [Fact]
    public void BanKicksAndBansAConnectedPlayer()
    {
        var bob = Connect("Bob", 0).Player;

        Ban("Bob griefing");

        var ban = Assert.Single(server.PlayerDataManager.BannedPlayers);
        Assert.Equal(("Bob", "uid-Bob", "Admin", "griefing"), (ban.PlayerName, ban.PlayerUID, ban.ByPlayerName, ban.Reason));
        // The ban is expected to carry an end date more than 49 years ahead.
        Assert.True(ban.UntilDate > DateTime.Now.AddYears(49));
        Assert.Null(server.GetClientByUID("uid-Bob"));
        Assert.Equal("You've been banned by Admin, reason: griefing", Assert.Single(bob.Messages));
        Assert.Equal("Player Bob was banned by Admin, reason: griefing", admin.Messages[0]);
        Assert.StartsWith("Player is now banned until", admin.Messages[1]);
    }

    [Fact]
    public void ClearEmptiesTheCallersInventories()
    {
        admin.InventoryManager.Inventories["backpack"] = ["stick", "flint"];

        new CmdClear(server).Handle(admin, 0, new CmdArgs(""));

        Assert.Empty(admin.InventoryManager.Inventories["backpack"]);
        Assert.Equal("Inventory cleared", Assert.Single(admin.Messages));
    }

    [Fact]
    public void BanOfAnUnknownNameIsAnswered()
    {
        Ban("Nobody");
        Assert.Empty(server.PlayerDataManager.BannedPlayers);
        Assert.Equal("No player with name 'Nobody' exists", Assert.Single(admin.Messages));
    }

    [Fact]
    public void BanWithoutArgumentsGivesTheSyntax()
    {
        Ban("");
        Assert.Contains("/ban playername", Assert.Single(admin.Messages));
    }

    [Fact]
    public void BanOfAnEqualPrivilegeIsRefused()
    {
        Connect("Moderator", 99999);
        Ban("Moderator");
        Assert.Empty(server.PlayerDataManager.BannedPlayers);
        Assert.NotNull(server.GetClientByUID("uid-Moderator"));
        // The single message is the refusal from the privilege check, with no ban confirmation
        // after it.
        Assert.Single(admin.Messages);
    }

    [Fact]
    public void BanByAnIssuerWhoLeftDoesNothing()
    {
        Connect("Bob", 0);
        new CmdBan(server).Handle(admin, 0, new CmdArgs("Bob"));
        // The admin leaves after Handle but before the queued tasks run, and the test expects
        // those tasks then to ban and kick no one and tell the admin nothing.
        server.Clients.Remove(server.GetClientByUID("uid-Admin"));

        server.ProcessMainThreadTasks();

        Assert.Empty(server.PlayerDataManager.BannedPlayers);
        Assert.NotNull(server.GetClientByUID("uid-Bob"));
        Assert.Empty(admin.Messages);
    }

    [Fact]
    public void BanOfAnOfflinePlayerBansWithoutKick()
    {
        // Carol has an account but never joins, so she has no client to kick and no player data.
        // That lets the privilege check pass.
        AuthServerComm.Accounts["Carol"] = "uid-Carol";

        Ban("Carol");

        Assert.Equal("uid-Carol", Assert.Single(server.PlayerDataManager.BannedPlayers).PlayerUID);
        Assert.StartsWith("Player is now banned until", Assert.Single(admin.Messages));
    }
}
