// Stand-in for the game server: what the player buys. A new player is offered the sales of the
// static data from the moment of register for their duration; a sale gives its in-app while it
// lasts, as often as bought, each time for a store receipt of its in-app's sku. An in-app is given
// for a store receipt of its sku; each receipt serves once.
// An in-game offer takes its cost from the player's resources, which must hold it; one of a chest
// opens that chest at once, at the arena of the player's elo. A spin of a prize wheel takes its
// cost likewise and gives one prize, picked by weight.
using System;
using System.Collections.Generic;
using System.Linq;
using Zaltanix.Server.Engine;

namespace Zaltanix.GameServer.Commands
{
    public static class ShopCommands
    {
        private static readonly Random Random = new Random();

        public static void AddTo(Dictionary<string, Handler> commands)
        {
            Handler register = commands["User/Register"];
            commands["User/Register"] = request =>
            {
                Dictionary<string, object> reply = register(request);
                PlayerData player = (PlayerData)reply["game_data"];
                int now = (int)Request.Now;
                foreach (StaticData.Sale sale in request.State.Static.sales.Values)
                {
                    player.sales[sale.id] = new PlayerData.Sale { id = sale.id, in_app = sale.in_app, start_time = now, end_time = now + sale.duration };
                }
                return reply;
            };
            commands["Sales/Purchase"] = PurchaseSale;
            commands["InApp/Purchase"] = PurchaseInApp;
            commands["InGame/Purchase"] = PurchaseInGame;
            commands["Gacha/Spin"] = Spin;
        }

        private static Dictionary<string, object> PurchaseSale(Request request)
        {
            PlayerData player = GameDataCommands.Player(request);
            PlayerData.Sale sale;
            int now = (int)Request.Now;
            if (!player.sales.TryGetValue(request.Get("saleId"), out sale) || now < sale.start_time || now >= sale.end_time)
            {
                throw new CallError(ECallServerError.SaleNotFound);
            }
            return Reply(player, GiveInApp(player, Paid(request, request.State.Static.inApps[sale.in_app])));
        }

        private static Dictionary<string, object> PurchaseInApp(Request request)
        {
            PlayerData player = GameDataCommands.Player(request);
            StaticData.InApp inApp;
            if (!request.State.Static.inApps.TryGetValue(request.Get("inAppId"), out inApp))
            {
                throw new CallError(ECallServerError.InAppNotFound);
            }
            return Reply(player, GiveInApp(player, Paid(request, inApp)));
        }

        /// <summary>
        /// The in-app, once the request's receipt, unused until now, is of its sku.
        /// </summary>
        private static StaticData.InApp Paid(Request request, StaticData.InApp inApp)
        {
            string receipt = request.Get("receipt");
            if (!receipt.StartsWith(inApp.sku + ":") || request.State.UsedReceipts.Contains(receipt))
            {
                throw new CallError(ECallServerError.InAppInvalidReceipt);
            }
            request.State.UsedReceipts.Add(receipt);
            return inApp;
        }

        private static Dictionary<string, object> PurchaseInGame(Request request)
        {
            PlayerData player = GameDataCommands.Player(request);
            StaticData.InGame inGame;
            if (!request.State.Static.inGames.TryGetValue(request.Get("inGameId"), out inGame))
            {
                throw new CallError(ECallServerError.InGameNotFound);
            }
            Pay(player, inGame.resource, inGame.amount, ECallServerError.InGameInsufficientResources);
            PlayerData.Prize[] prizes = Give(player, new PlayerData.Prize { json = inGame.result_resource, value = inGame.amount_result });
            if (!string.IsNullOrEmpty(inGame.chest_id))
            {
                prizes = prizes.Concat(ChestCommands.OpenAt(request, player, inGame.chest_id, request.SessionAccount().Elo)).ToArray();
            }
            return Reply(player, prizes);
        }

        private static Dictionary<string, object> Spin(Request request)
        {
            PlayerData player = GameDataCommands.Player(request);
            StaticData.GachaSpin spin;
            if (!request.State.Static.gachaSpins.TryGetValue(request.Get("spinId"), out spin) || spin.prizes.Length == 0)
            {
                throw new CallError(ECallServerError.SpinNotFound);
            }
            Pay(player, spin.resource, spin.amount, ECallServerError.SpinNotEnoughResources);
            int roll = Random.Next(spin.weights.Sum());
            int pick = 0;
            while (roll >= spin.weights[pick])
            {
                roll -= spin.weights[pick];
                pick++;
            }
            return Reply(player, Give(player, new PlayerData.Prize { json = spin.prizes[pick], value = spin.amounts[pick] }));
        }

        private static void Pay(PlayerData player, string resource, int amount, ECallServerError lacking)
        {
            if (amount <= 0)
            {
                return;
            }
            if (player.Held(resource) < amount)
            {
                throw new CallError(lacking);
            }
            player.Give(resource, -amount);
        }

        private static PlayerData.Prize[] GiveInApp(PlayerData player, StaticData.InApp inApp)
        {
            return Give(player,
                new PlayerData.Prize { json = inApp.resource1, value = inApp.amount1 },
                new PlayerData.Prize { json = inApp.resource2, value = inApp.amount2 });
        }

        private static PlayerData.Prize[] Give(PlayerData player, params PlayerData.Prize[] prizes)
        {
            prizes = prizes.Where(prize => prize.json != null && prize.value > 0).ToArray();
            foreach (PlayerData.Prize prize in prizes)
            {
                player.Give(prize.json, prize.value);
            }
            return prizes;
        }

        private static Dictionary<string, object> Reply(PlayerData player, PlayerData.Prize[] prizes)
        {
            var gameData = new Dictionary<string, object> { { "players", player.players }, { "sales", player.sales }, { "items", player.items } };
            return new Dictionary<string, object> { { "prizes", prizes }, { "game_data", gameData } };
        }
    }
}
