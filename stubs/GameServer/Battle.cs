// Stand-in for the game server: a battle as its players reported it: who plays in which team with
// which character, the kills reported, and which players already sent its end.
using System.Collections.Generic;

namespace Zaltanix.GameServer
{
    public class Battle
    {
        public string Id;
        /// <summary>
        /// Team id to the user ids of its players and the character each plays.
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> Teams = new Dictionary<string, Dictionary<string, string>>();
        public readonly List<KeyValuePair<string, string>> Kills = new List<KeyValuePair<string, string>>();
        public readonly HashSet<string> Ended = new HashSet<string>();

        public int KillsBy(string userId)
        {
            return Kills.FindAll(kill => kill.Key == userId).Count;
        }
    }
}
