// Stand-in for the game server: the player's inbox. A new player gets the messages of the static
// data, each until its duration ends. Claiming a message gives its loot and takes it out of the
// inbox; an expired message gives nothing and goes too.
using System.Collections.Generic;
using System.Linq;
using Zaltanix.Server.Engine;

namespace Zaltanix.GameServer.Commands
{
    public static class InBoxCommands
    {
        public static void AddTo(Dictionary<string, Handler> commands)
        {
            Handler register = commands["User/Register"];
            commands["User/Register"] = request =>
            {
                Dictionary<string, object> reply = register(request);
                PlayerData player = (PlayerData)reply["game_data"];
                int now = (int)Request.Now;
                foreach (StaticData.InBoxMessage message in request.State.Static.inbox.Values)
                {
                    player.inbox.messages[message.id] = new PlayerData.Message
                    {
                        id = message.id,
                        from = message.from,
                        title = new PlayerData.Text { text = message.title },
                        body = new PlayerData.MessageBody { text = new PlayerData.Text { text = message.text }, loot = message.loot },
                        expiration = now + message.duration
                    };
                }
                return reply;
            };
            commands["InBox/Claim"] = Claim;
        }

        private static Dictionary<string, object> Claim(Request request)
        {
            PlayerData player = GameDataCommands.Player(request);
            PlayerData.Message message;
            if (!player.inbox.messages.TryGetValue(request.Get("messageId"), out message))
            {
                throw new CallError(ECallServerError.InBoxMessageNotFound);
            }
            player.inbox.messages.Remove(message.id);
            if (message.expiration <= (int)Request.Now)
            {
                throw new CallError(ECallServerError.InBoxMessageNotFound);
            }
            if (message.body.loot == null || !message.body.loot.Any())
            {
                throw new CallError(ECallServerError.InBoxMessageHasNoRewards);
            }
            foreach (PlayerData.Prize prize in message.body.loot)
            {
                player.Give(prize.json, prize.value);
            }
            var gameData = new Dictionary<string, object> { { "players", player.players } };
            return new Dictionary<string, object> { { "game_data", gameData } };
        }
    }
}
