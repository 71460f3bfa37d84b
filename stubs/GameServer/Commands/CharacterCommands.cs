// Stand-in for the game server: KillShow's characters. A character rises a level, up to the last
// of its template's HP table, for the fragments and the resource its template asks at that level,
// and gives the main character its template's experience; its arsenal takes only cards the player
// owns. The reply holds the data that changed.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Zaltanix.Server.Engine;

namespace Zaltanix.GameServer.Commands
{
    public static class CharacterCommands
    {
        public static void AddTo(Dictionary<string, Handler> commands)
        {
            commands["CharacterService/LevelUp"] = LevelUp;
            commands["CharacterService/UpdateArsenal"] = UpdateArsenal;
        }

        private static Dictionary<string, object> LevelUp(Request request)
        {
            PlayerData data = GameDataCommands.Player(request);
            PlayerData.Character character = Character(request, data);
            KillshowData.Character template;
            if (!request.State.Killshow.characters.TryGetValue(character.templateId, out template))
            {
                throw new CallError(ECallServerError.CharacterInvalidTemplateId);
            }
            if (character.level >= template.HP.Length - 1)
            {
                throw new CallError(ECallServerError.BadParameters);
            }
            int next = character.level + 1;
            string fragment = KillshowData.At(template.EvolutionItems, next);
            string resource = KillshowData.At(template.EvolutionResources, next);
            int amount = KillshowData.At(template.EvolutionAmount, next);
            int fragments = KillshowData.At(template.EvolutionQuantity, next);
            if (data.ItemQuantity(fragment) < fragments)
            {
                throw new CallError(ECallServerError.CharacterNoFragments);
            }
            if (data.Held(resource) < amount)
            {
                throw new CallError(ECallServerError.CharacterNoResources);
            }
            data.TakeItems(fragment, fragments);
            data.Give(resource, -amount);
            PlayerData.Character main = data.GiveMainExperience(KillshowData.At(template.experience_obtained, next), request.State);
            character.level = next;
            return Reply(data, main, new Dictionary<string, object> { { "characters", new Dictionary<string, object> { { character.id, character }, { main.id, main } } } });
        }

        private static Dictionary<string, object> UpdateArsenal(Request request)
        {
            PlayerData data = GameDataCommands.Player(request);
            PlayerData.Character character = Character(request, data);
            List<string> arsenal = JsonConvert.DeserializeObject<List<string>>(request.Get("arsenal"));
            if (arsenal.Any(id => !data.cards.ContainsKey(id)))
            {
                throw new CallError(ECallServerError.BadParameters);
            }
            character.arsenal = arsenal;
            return new Dictionary<string, object>
            {
                { "dynamicData", new Dictionary<string, object> { { "characters", new Dictionary<string, object> { { character.id, character } } } } }
            };
        }

        private static PlayerData.Character Character(Request request, PlayerData data)
        {
            PlayerData.Character character;
            if (!data.characters.TryGetValue(request.Get("dynamicId"), out character))
            {
                throw new CallError(ECallServerError.CharacterInvalidInstanceId);
            }
            return character;
        }

        /// <summary>
        /// The reply of a level: the player's resources, items and main character, with the
        /// changed data of the command.
        /// </summary>
        public static Dictionary<string, object> Reply(PlayerData data, PlayerData.Character main, Dictionary<string, object> changed)
        {
            var dynamicData = new Dictionary<string, object>
            {
                { "players", data.players },
                { "items", data.items },
                { "characters", new Dictionary<string, object> { { main.id, main } } }
            };
            foreach (KeyValuePair<string, object> pair in changed)
            {
                dynamicData[pair.Key] = pair.Value;
            }
            return new Dictionary<string, object> { { "dynamicData", dynamicData } };
        }
    }
}
