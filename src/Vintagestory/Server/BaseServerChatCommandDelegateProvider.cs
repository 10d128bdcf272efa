using System.Collections.Generic;
using Vintagestory.API.Common;
using Vintagestory.API.Config;
using Vintagestory.API.Server;

namespace Vintagestory.Server;

/// <summary>
/// Base of the chat commands: the server hands each typed command line to Handle.
/// </summary>
internal abstract class BaseServerChatCommandDelegateProvider
{
	/// <summary>
	/// The syntax of each command that answers a wrong call with ErrorSyntax.
	/// </summary>
	private static readonly Dictionary<string, string> syntaxes = new()
	{
		["ban"] = "/ban playername [reason]"
	};

	protected ServerMain server;

	public BaseServerChatCommandDelegateProvider(ServerMain server)
	{
		this.server = server;
	}

	public abstract void Handle(IServerPlayer player, int groupId, CmdArgs args);

	/// <summary>
	/// Null when the player is not connected.
	/// </summary>
	protected ConnectedClient GetClient(IServerPlayer player)
	{
		return server.GetClientByUID(player.PlayerUID);
	}

	protected void Success(IServerPlayer player, int groupId, string message)
	{
		player.SendMessage(groupId, message, EnumChatType.CommandSuccess);
	}

	protected void Error(IServerPlayer player, int groupId, string message)
	{
		player.SendMessage(groupId, message, EnumChatType.CommandError);
	}

	protected void ErrorSyntax(string command, IServerPlayer player, int groupId)
	{
		Error(player, groupId, Lang.Get("Syntax error. Use: {0}", syntaxes[command]));
	}

	/// <summary>
	/// A known player whose privilege level is not below the issuer's can not be kicked or banned
	/// by them.
	/// </summary>
	protected bool CanKickOrBanTarget(int groupId, IServerPlayer issuer, string targetName)
	{
		var playerData = server.PlayerDataManager.PlayerDataByName;
		if (playerData.TryGetValue(targetName, out var target) && target.PrivilegeLevel >= playerData[issuer.PlayerName].PrivilegeLevel)
		{
			Error(issuer, groupId, Lang.Get("Can not kick or ban {0}, whose privilege level is not below yours", targetName));
			return false;
		}
		return true;
	}
}
