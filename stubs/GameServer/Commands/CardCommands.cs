// Stand-in for the game server: the arsenal's cards. A card rises a level, up to its template's
// max_level, for the fragments and the resource its template asks at that level; the level gives
// the main character the template's experience. The reply holds the data that changed.
using System.Collections.Generic;
using Zaltanix.Server.Engine;

namespace Zaltanix.GameServer.Commands
{
    public static class CardCommands
    {
        public static void AddTo(Dictionary<string, Handler> commands)
        {
            commands["CardService/LevelUp"] = LevelUp;
        }

        private static Dictionary<string, object> LevelUp(Request request)
        {
            PlayerData data = GameDataCommands.Player(request);
            PlayerData.Card card;
            KillshowData.Levels template;
            if (!data.cards.TryGetValue(request.Get("dynamicId"), out card) || !request.State.Killshow.arsenal.TryGetValue(card.templateId, out template))
            {
                throw new CallError(ECallServerError.ItemsInvalidInstanceId);
            }
            if (card.level >= template.max_level - 1)
            {
                throw new CallError(ECallServerError.ItemsNotUpgradable);
            }
            int next = card.level + 1;
            string fragment = KillshowData.At(template.evolution_items, next);
            int fragments = KillshowData.At(template.evolution_quantity, next);
            string resource = KillshowData.At(template.evolution_resources, next);
            int amount = KillshowData.At(template.evolution_amounts, next);
            if (data.ItemQuantity(fragment) < fragments)
            {
                throw new CallError(ECallServerError.ItemsNoQuantity);
            }
            if (data.Held(resource) < amount)
            {
                throw new CallError(ECallServerError.ItemsCraftingNotEnoughResources);
            }
            data.TakeItems(fragment, fragments);
            data.Give(resource, -amount);
            PlayerData.Character main = data.GiveMainExperience(KillshowData.At(template.experience_obtained, next), request.State);
            card.level = next;
            return CharacterCommands.Reply(data, main, new Dictionary<string, object> { { "cards", new Dictionary<string, object> { { card.id, card } } } });
        }
    }
}
