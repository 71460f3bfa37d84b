// Stand-in for the game server: the game's data in the account's replies. A new player gets its
// starting data at register; register and login answer the player's game data and the game's
// static data.
using System.Collections.Generic;

namespace Zaltanix.GameServer.Commands
{
    public static class GameDataCommands
    {
        public static void AddTo(Dictionary<string, Handler> commands)
        {
            Handler register = commands["User/Register"];
            Handler login = commands["User/Login"];
            commands["User/Register"] = request => WithGameData(request, register(request), true);
            commands["User/Login"] = request => WithGameData(request, login(request), false);
        }

        private static Dictionary<string, object> WithGameData(Request request, Dictionary<string, object> reply, bool newPlayer)
        {
            Account account = request.State.Sessions[(string)reply["session"]];
            if (newPlayer)
            {
                request.State.Players[account.Id] = PlayerData.New(account.Id, request.State.Static);
            }
            QuestCommands.Progress(request.State.Players[account.Id], request.State.Static);
            reply["game_data"] = request.State.Players[account.Id];
            reply["static_data"] = request.State.Static.Json;
            return reply;
        }

        /// <summary>
        /// The game data of the account whose session the call sends.
        /// </summary>
        public static PlayerData Player(Request request)
        {
            return request.State.Players[request.SessionAccount().Id];
        }
    }
}
