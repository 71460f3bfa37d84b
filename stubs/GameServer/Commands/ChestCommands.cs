// Stand-in for the game server: KillShow's chests. A chest starts opening when no other chest of
// the player is opening, and is done its template's time_to_open later; it can also be opened at
// once for the premium resource, at its template's open_price for the whole time, less in the part
// of that time already passed (rounded up). A free chest opens once its time has come, and stays
// for its next opening, its template's time_to_open later. Another opened chest leaves the
// player's data. A chest gives the prizes of its gacha view at its arena's variant: gold between
// the view's bounds, and the view's tokens as fragments of a card of the arena.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zaltanix.GameServer.Commands
{
    public static class ChestCommands
    {
        public const int ChestsInvalidInstanceId = 1800;
        public const int ChestsInvalidState = 1801;
        public const int ChestsNotEnoughResources = 1802;
        public const string Opening = "OPENING";

        private static readonly Random Random = new Random();

        public static void AddTo(Dictionary<string, Handler> commands)
        {
            commands["ChestService/StartOpen"] = StartOpen;
            commands["ChestService/FinishOpen"] = request => Open(request, false, false);
            commands["ChestService/OpenInstantly"] = request => Open(request, false, true);
            commands["ChestService/FinishOpenInstantly"] = request => Open(request, false, true);
            commands["ChestService/FinishOpenFree"] = request => Open(request, true, false);
        }

        private static Dictionary<string, object> StartOpen(Request request)
        {
            PlayerData data = GameDataCommands.Player(request);
            PlayerData.Chest chest = Chest(data.playerChests, request);
            if (data.playerChests.Values.Any(c => c.status == Opening))
            {
                throw new CallError(ChestsInvalidState);
            }
            chest.status = Opening;
            chest.finish_time = Now() + Template(request, chest).time_to_open;
            return new Dictionary<string, object> { { "chest", chest } };
        }

        /// <summary>
        /// Without paying, the chest must have finished opening; paying opens it whatever its
        /// state.
        /// </summary>
        private static Dictionary<string, object> Open(Request request, bool free, bool pay)
        {
            PlayerData data = GameDataCommands.Player(request);
            Dictionary<string, PlayerData.Chest> chests = free ? data.freeChests : data.playerChests;
            PlayerData.Chest chest = Chest(chests, request);
            KillshowData.Chest template = Template(request, chest);
            if (pay)
            {
                int left = chest.status == Opening ? Math.Max(0, chest.finish_time - Now()) : template.time_to_open;
                int price = template.time_to_open <= 0 ? 0 : (int)Math.Ceiling((double)template.open_price * left / template.time_to_open);
                string premium = request.State.Static.Json["resources"].Children<Newtonsoft.Json.Linq.JProperty>()
                    .First(r => (bool?)r.Value["premium"] == true).Name;
                if (data.Held(premium) < price)
                {
                    throw new CallError(ChestsNotEnoughResources);
                }
                data.Give(premium, -price);
            }
            else if (free ? chest.finish_time > Now() : chest.status != Opening || chest.finish_time > Now())
            {
                throw new CallError(ChestsInvalidState);
            }
            if (free)
            {
                chest.finish_time = Now() + template.time_to_open;
            }
            else
            {
                chests.Remove(chest.id);
            }
            List<PlayerData.Prize> prizes = Prizes(request, data, chest, template);
            return new Dictionary<string, object>
            {
                { "chest", chest },
                { "prizes", prizes },
                { "game_data", new Dictionary<string, object> { { "players", data.players }, { "items", data.items } } }
            };
        }

        /// <summary>
        /// Opens a chest of the template at once, at the arena of the elo: its prizes.
        /// </summary>
        internal static List<PlayerData.Prize> OpenAt(Request request, PlayerData data, string templateId, int elo)
        {
            KillshowData killshow = request.State.Killshow;
            var chest = new PlayerData.Chest { templateId = templateId, arena = killshow.ArenaAt(elo).Key };
            return Prizes(request, data, chest, killshow.chests[templateId]);
        }

        private static List<PlayerData.Prize> Prizes(Request request, PlayerData data, PlayerData.Chest chest, KillshowData.Chest template)
        {
            KillshowData killshow = request.State.Killshow;
            KillshowData.Arena arena;
            killshow.arenas.TryGetValue(chest.arena ?? string.Empty, out arena);
            KillshowData.GachaView view = null;
            for (int variant = arena != null ? arena.variant : 0; view == null && variant >= 0; variant--)
            {
                killshow.gachaViews.TryGetValue(template.gacha + "_" + variant, out view);
            }
            var prizes = new List<PlayerData.Prize>();
            if (view == null)
            {
                return prizes;
            }
            int gold = Random.Next(view.min_gold, view.max_gold + 1);
            data.Give("gold", gold);
            prizes.Add(new PlayerData.Prize { json = "gold", value = gold });
            string[] cards = arena != null && arena.arsenal.Length > 0 ? arena.arsenal : killshow.arsenal.Keys.ToArray();
            string card = cards[Random.Next(cards.Length)];
            string fragment = killshow.items.FirstOrDefault(i => i.Value.entity_id == card).Key;
            if (view.tokens > 0 && fragment != null)
            {
                data.GiveItems(fragment, view.tokens);
                prizes.Add(new PlayerData.Prize { Type = "ITEMS", json = fragment, value = view.tokens });
            }
            return prizes;
        }

        private static PlayerData.Chest Chest(Dictionary<string, PlayerData.Chest> chests, Request request)
        {
            PlayerData.Chest chest;
            if (!chests.TryGetValue(request.Get("dynamicId"), out chest))
            {
                throw new CallError(ChestsInvalidInstanceId);
            }
            return chest;
        }

        private static KillshowData.Chest Template(Request request, PlayerData.Chest chest)
        {
            KillshowData.Chest template;
            if (!request.State.Killshow.chests.TryGetValue(chest.templateId, out template))
            {
                throw new CallError(ChestsInvalidInstanceId);
            }
            return template;
        }

        private static int Now()
        {
            return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
    }
}
