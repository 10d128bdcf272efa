// Stand-in for the account server that resolves player names, which is not rebuilt here: it knows
// the accounts that its host gives it and answers at once.
using System;
using System.Collections.Generic;

namespace Vintagestory.Server
{
    public enum EnumServerResponse
    {
        Good,
        Bad
    }

    public static class AuthServerComm
    {
        /// <summary>
        /// Player uids by player name.
        /// </summary>
        public static readonly Dictionary<string, string> Accounts = new();

        public static void ResolvePlayerName(string playerName, Action<EnumServerResponse, string> onResolved)
        {
            if (Accounts.TryGetValue(playerName, out var playerUid)) onResolved(EnumServerResponse.Good, playerUid);
            else onResolved(EnumServerResponse.Bad, null);
        }
    }
}
