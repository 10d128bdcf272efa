/*
 * Handles the ban chat command. The first word is the target name and the rest is the reason.
 * After a permission check, the name is resolved to a player uid through the auth server. Back on
 * the main thread, the ban is recorded and the target is disconnected if online.
 */
using System;
using Vintagestory.API.Common;
using Vintagestory.API.Config;
using Vintagestory.API.Server;

namespace Vintagestory.Server;

internal class CmdBan : BaseServerChatCommandDelegateProvider
{
	public CmdBan(ServerMain server)
		: base(server)
	{
	}

	public override void Handle(IServerPlayer player, int groupId, CmdArgs args)
	{
		// With no arguments, only a syntax error is reported.
		if (args.Length == 0)
		{
			ErrorSyntax("ban", player, groupId);
			return;
		}
		string playername = args.PopWord();
		string reason = args.PopAll();
		Ban(player, groupId, playername, reason);
	}

	private void Ban(IServerPlayer issuingPlayer, int groupId, string playername, string reason = "")
	{
		if (!CanKickOrBanTarget(groupId, issuingPlayer, playername))
		{
			return;
		}
		AuthServerComm.ResolvePlayerName(playername, delegate(EnumServerResponse result, string playeruid)
		{
			// The resolve callback hands its work to the main thread before touching server state.
			server.EnqueueMainThreadTask(delegate
			{
				// If the issuer has disconnected by then, nothing happens and no ban is stored.
				if (GetClient(issuingPlayer) != null)
				{
					if (result == EnumServerResponse.Good)
					{
						// A ban lasts fifty years from local time.
						DateTime? dateTime = DateTime.Now.AddYears(50);
						server.PlayerDataManager.BanPlayer(playername, playeruid, issuingPlayer.PlayerName, reason, dateTime);
						ConnectedClient clientByUID = server.GetClientByUID(playeruid);
						if (clientByUID != null)
						{
							server.DisconnectPlayer(clientByUID, string.Format("Player {0} was banned by {1}{2}", playername, issuingPlayer.PlayerName, (reason.Length > 0) ? (", reason: " + reason) : ""), string.Format("You've been banned by {0}{1}", issuingPlayer.PlayerName, (reason.Length > 0) ? (", reason: " + reason) : ""));
						}
						Success(issuingPlayer, groupId, Lang.Get("Player is now banned until {0}", dateTime));
					}
					else
					{
						Error(issuingPlayer, groupId, Lang.Get("No player with name '{0}' exists", playername));
					}
				}
			});
		});
	}
}
