// Stand-in for the game server: the rankings. GLOBAL ranks every player by elo, highest first
// (the earlier player first at equal elo), each under its nick and tag (its id, for a nick not yet
// chosen), and tells the caller its place (from 1) and score.
using System.Collections.Generic;
using System.Linq;

namespace Zaltanix.GameServer.Commands
{
    public static class RankingCommands
    {
        public const int Entries = 50;

        public static void AddTo(Dictionary<string, Handler> commands)
        {
            commands["Ranking/Refresh"] = Refresh;
        }

        private static Dictionary<string, object> Refresh(Request request)
        {
            return new Dictionary<string, object> { { "rankingData", RankingData(request) } };
        }

        /// <summary>
        /// The rankings as the caller sees them, as a reply's rankingData.
        /// </summary>
        public static object RankingData(Request request)
        {
            Account caller = request.SessionAccount();
            List<Account> ranked = request.State.Accounts.Values.OrderByDescending(account => account.Elo).ThenBy(account => int.Parse(account.Id)).ToList();
            var global = new
            {
                position = ranked.IndexOf(caller) + 1,
                score = caller.Elo,
                ranking = ranked.Take(Entries).Select(account => new { id_user = account.Id, nick = account.Nick.Contains("#") ? account.Nick : account.Nick + "#" + account.Id, ranking_score = account.Elo })
            };
            var rankings = new Dictionary<string, object> { { "GLOBAL", global } };
            return new { rankings };
        }
    }
}
