// Stand-in for the game server: KillShow's incremental flash sales. A new player is offered a sale
// of each template, under the template's number: its tokens of a character of the game that has
// fragments, picked at random, for the template's duration. A sale is bought once, while it lasts,
// for its template's price; it gives its tokens as the character's fragments and is shown no more.
// A refresh offers each sale whose time is over again, for a character picked anew. The replies
// hold the game data that changed.
using System;
using System.Collections.Generic;
using System.Linq;
using Zaltanix.Server.Engine;

namespace Zaltanix.GameServer.Commands
{
    public static class FlashSaleCommands
    {
        private static readonly Random Random = new Random();

        public static void AddTo(Dictionary<string, Handler> commands)
        {
            Handler register = commands["User/Register"];
            commands["User/Register"] = request =>
            {
                Dictionary<string, object> reply = register(request);
                Offer((PlayerData)reply["game_data"], request.State.Killshow, sale => true);
                return reply;
            };
            commands["IncrementalFlashSales/Purchase"] = Purchase;
            commands["IncrementalFlashSales/Refresh"] = Refresh;
        }

        private static Dictionary<string, object> Purchase(Request request)
        {
            PlayerData data = GameDataCommands.Player(request);
            KillshowData.FlashSale template;
            PlayerData.FlashSale sale;
            if (!request.State.Killshow.incrementalFlashSales.TryGetValue(request.Get("saleId"), out template)
                || !data.incrementalFlashSales.TryGetValue(int.Parse(request.Get("saleId")), out sale)
                || sale.characterId != request.Get("characterId") || Request.Now >= sale.endTime)
            {
                throw new CallError(ECallServerError.IncrementalSaleNotFound);
            }
            if (!sale.show)
            {
                throw new CallError(ECallServerError.IncrementalSalePurchaseLimitReached);
            }
            if (data.Held(template.resource) < template.price)
            {
                throw new CallError(ECallServerError.IncrementalSaleNotEnoughtResources);
            }
            data.Give(template.resource, -template.price);
            string fragment = Fragment(request.State.Killshow, sale.characterId);
            data.GiveItems(fragment, template.tokens);
            sale.show = false;
            var reply = Reply(data);
            ((Dictionary<string, object>)reply["dynamicData"])["items"] = data.items;
            reply["prizes"] = new[] { new Dictionary<string, object> { { "Type", "ITEMS" }, { "json", fragment }, { "value", template.tokens } } };
            return reply;
        }

        private static Dictionary<string, object> Refresh(Request request)
        {
            PlayerData data = GameDataCommands.Player(request);
            Offer(data, request.State.Killshow, sale => Request.Now >= sale.endTime);
            return Reply(data);
        }

        /// <summary>
        /// A new sale of each template that has none, or whose sale the condition picks.
        /// </summary>
        private static void Offer(PlayerData data, KillshowData killshow, Func<PlayerData.FlashSale, bool> renew)
        {
            string[] characters = killshow.characters.Keys.Where(id => Fragment(killshow, id) != null).ToArray();
            int now = (int)Request.Now;
            foreach (KeyValuePair<string, KillshowData.FlashSale> template in killshow.incrementalFlashSales)
            {
                PlayerData.FlashSale sale;
                if (!data.incrementalFlashSales.TryGetValue(int.Parse(template.Key), out sale) || renew(sale))
                {
                    data.incrementalFlashSales[int.Parse(template.Key)] = new PlayerData.FlashSale
                    {
                        templateId = template.Key,
                        characterId = characters[Random.Next(characters.Length)],
                        startTime = now,
                        endTime = now + template.Value.duration,
                        show = true
                    };
                }
            }
        }

        private static string Fragment(KillshowData killshow, string characterId)
        {
            return killshow.items.FirstOrDefault(item => item.Value.entity_id == characterId).Key;
        }

        private static Dictionary<string, object> Reply(PlayerData data)
        {
            var dynamicData = new Dictionary<string, object> { { "players", data.players }, { "incrementalFlashSales", data.incrementalFlashSales } };
            return new Dictionary<string, object> { { "dynamicData", dynamicData } };
        }
    }
}
