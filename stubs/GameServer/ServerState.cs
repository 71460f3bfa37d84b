// Stand-in for the game server: everything it keeps, in memory.
using System.Collections.Generic;

namespace Zaltanix.GameServer
{
    public class ServerState
    {
        /// <summary>
        /// While on, every command answers ServerUnderMaintenance.
        /// </summary>
        public bool Maintenance;

        public readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();

        /// <summary>
        /// Every session ever given, with its account.
        /// </summary>
        public readonly Dictionary<string, Account> Sessions = new Dictionary<string, Account>();

        /// <summary>
        /// Social network account id to the account it is linked to.
        /// </summary>
        public readonly Dictionary<string, Account> SocialLinks = new Dictionary<string, Account>();
    }
}
