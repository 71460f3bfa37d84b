// Stand-in for the game server: characters bought with resources. An in-game offer of the static
// data sets the price; the character must be one of the game's that the player does not have yet.
// It joins the player's characters at the first level, and the reply holds the player and the game
// data that changed.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Zaltanix.Server.Engine;

namespace Zaltanix.GameServer.Commands
{
    public static class BuyCommands
    {
        public static void AddTo(Dictionary<string, Handler> commands)
        {
            commands["Buy/CharacterInGame"] = BuyCharacterInGame;
        }

        private static Dictionary<string, object> BuyCharacterInGame(Request request)
        {
            Account account = request.SessionAccount();
            PlayerData data = GameDataCommands.Player(request);
            StaticData.InGame offer;
            if (!request.State.Static.inGames.TryGetValue(request.Get("inGameId"), out offer))
            {
                throw new CallError(ECallServerError.InGameNotFound);
            }
            string characterId = request.Get("characterId");
            if (((JObject)request.State.Static.Json["characters"])[characterId] == null)
            {
                throw new CallError(ECallServerError.CharacterInvalidTemplateId);
            }
            if (data.characters.ContainsKey(characterId))
            {
                throw new CallError(ECallServerError.BadParameters);
            }
            if (data.Held(offer.resource) < offer.amount)
            {
                throw new CallError(ECallServerError.InGameInsufficientResources);
            }
            data.Give(offer.resource, -offer.amount);
            var character = data.characters[characterId] = new PlayerData.Character { id = characterId, templateId = characterId };
            return new Dictionary<string, object>
            {
                { "player", account.ToPlayer() },
                { "dynamicData", new Dictionary<string, object>
                    {
                        { "players", data.players },
                        { "characters", new Dictionary<string, object> { { character.id, character } } }
                    }
                }
            };
        }
    }
}
