// Stand-in for the game server: everything it keeps, in memory.
using System.Collections.Generic;

namespace Zaltanix.GameServer
{
    public class ServerState
    {
        public ServerState(string staticDataPath)
        {
            Static = StaticData.Load(staticDataPath);
        }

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

        public readonly StaticData Static;

        public readonly KillshowData Killshow = KillshowData.Load(KillshowData.DefaultPath);

        /// <summary>
        /// Each account's game data, by the account's id.
        /// </summary>
        public readonly Dictionary<string, PlayerData> Players = new Dictionary<string, PlayerData>();

        /// <summary>
        /// Each chat channel's stored messages, oldest first.
        /// </summary>
        public readonly Dictionary<string, List<string>> ChatHistory = new Dictionary<string, List<string>>();

        /// <summary>
        /// The battles started, by battle id.
        /// </summary>
        public readonly Dictionary<string, Battle> Battles = new Dictionary<string, Battle>();

        /// <summary>
        /// The store receipts that have given their in-app.
        /// </summary>
        public readonly HashSet<string> UsedReceipts = new HashSet<string>();
    }
}
