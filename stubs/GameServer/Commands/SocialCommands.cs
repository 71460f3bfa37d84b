// Stand-in for the game server: links between social network accounts and players. A social
// account links to one player, and a player to one social account.
using System.Collections.Generic;
using Zaltanix.Server.Engine;

namespace Zaltanix.GameServer.Commands
{
    public static class SocialCommands
    {
        public static void AddTo(Dictionary<string, Handler> commands)
        {
            commands["SocialNetwork/CheckLink"] = CheckLink;
            commands["SocialNetwork/UpdateLink"] = UpdateLink;
        }

        private static Dictionary<string, object> CheckLink(Request request)
        {
            request.SessionAccount();
            Account linked;
            if (!request.State.SocialLinks.TryGetValue(request.Get("id"), out linked))
            {
                throw new CallError(ECallServerError.SocialNetworkLinkDoesNotExist);
            }
            return new Dictionary<string, object> { { "id_user", linked.Id } };
        }

        /// <summary>
        /// Links the social account to the session's player, who must be the id_user sent.
        /// </summary>
        private static Dictionary<string, object> UpdateLink(Request request)
        {
            Account account = request.SessionAccount();
            string socialId = request.Get("id");
            string socialNetwork = request.Get("social_network");
            if (request.Get("id_user") != account.Id)
            {
                throw new CallError(ECallServerError.BadParameters);
            }
            if (request.State.SocialLinks.ContainsKey(socialId) || account.SocialId != null)
            {
                throw new CallError(ECallServerError.SocialNetworkLinkAlreadyExists);
            }
            account.SocialId = socialId;
            account.SocialNetwork = socialNetwork;
            request.State.SocialLinks[socialId] = account;
            return new Dictionary<string, object> { { "player", account.ToPlayer() } };
        }
    }
}
