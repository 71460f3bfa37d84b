// Stand-in for the game server: characters bought with resources. The character must be one of
// KillShow's that the player does not have yet, and the in-game price asked must be the one of its
// rarity; it joins the player's characters at the first level, and the reply holds the player and
// the game data that changed.
using System.Collections.Generic;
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
            KillshowData.CharacterInGame offer;
            if (!request.State.Killshow.characterInGame.TryGetValue(request.Get("inGameId"), out offer))
            {
                throw new CallError(ECallServerError.InGameNotFound);
            }
            string characterId = request.Get("characterId");
            KillshowData.Character template;
            if (!request.State.Killshow.characters.TryGetValue(characterId, out template) || template.rarity != offer.rarity)
            {
                throw new CallError(ECallServerError.CharacterInvalidTemplateId);
            }
            if (data.characters.ContainsKey(characterId))
            {
                throw new CallError(ECallServerError.BadParameters);
            }
            if (data.Held(offer.resource) < offer.price)
            {
                throw new CallError(ECallServerError.InGameInsufficientResources);
            }
            data.Give(offer.resource, -offer.price);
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
