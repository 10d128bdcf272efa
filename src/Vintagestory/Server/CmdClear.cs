/*
 * Discards every item in the issuing player's own inventory and confirms in the chat group;
 * arguments are ignored.
 */
using Vintagestory.API.Common;
using Vintagestory.API.Config;
using Vintagestory.API.Server;

namespace Vintagestory.Server;

internal class CmdClear : BaseServerChatCommandDelegateProvider
{
	public CmdClear(ServerMain server)
		: base(server)
	{
	}

	public override void Handle(IServerPlayer player, int groupId, CmdArgs args)
	{
		GetClient(player).Player.InventoryManager.DiscardAll();
		player.SendMessage(groupId, Lang.Get("Inventory cleared"), EnumChatType.CommandSuccess);
	}
}
