// Stand-in for the game server: battles. BattleStart records a battle's teams and answers each
// player's battle data (the character it plays, at the level the player has it, the cards of that
// character's arsenal, and its elo); KillReport records a kill, once however many of its players
// report it; BattleEnd pays a player once for its battle: elo for its place (+15 for each team it
// beat, -15 for each team that beat it), experience for its main character by source (10 for
// finishing, 20 for winning, 5 a kill, 1 for each 100 damage, 1 for each 10 seconds), which levels
// it up by its template's ExperienceRequired, gold (10 for each team it placed level with or above,
// 2 a kill) and, for a win, the chest of the arena its elo was in: the first chest template whose
// gacha has a view for the arena's variant (or a lower one), in the first free of the player's four
// chest slots (none when they are full). Each level gained opens a chest of that template at once:
// its prizes come in the reply. The player's statistics count the battle (PVP_PLAYED, PVP_WIN or
// PVP_LOSE, PVP_KILL, HIGHEST_ELO_ACHIEVED), and the quests' progress follows. Kills count as far as
// they were reported. The reply holds the player, the rankings and the game data that changed.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Zaltanix.Server.Engine;

namespace Zaltanix.GameServer.Commands
{
    public static class MatchmakingCommands
    {
        /// <summary>
        /// The player's chest slots, whose numbers (from 1) are the chests' ids.
        /// </summary>
        public const int ChestSlots = 4;

        public static void AddTo(Dictionary<string, Handler> commands)
        {
            commands["Matchmaking/BattleStart"] = BattleStart;
            commands["Matchmaking/KillReport"] = KillReport;
            commands["Matchmaking/BattleEnd"] = BattleEnd;
        }

        private static Dictionary<string, object> BattleStart(Request request)
        {
            request.SessionAccount();
            var teams = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(request.Get("teams"));
            Battle battle;
            if (!request.State.Battles.TryGetValue(request.Get("battleId"), out battle))
            {
                battle = request.State.Battles[request.Get("battleId")] = new Battle { Id = request.Get("battleId") };
            }
            battle.Teams = teams;

            var players = new Dictionary<string, object>();
            foreach (KeyValuePair<string, string> player in teams.Values.SelectMany(team => team))
            {
                Account account;
                if (!request.State.Accounts.TryGetValue(player.Key, out account))
                {
                    throw new CallError(ECallServerError.BadParameters);
                }
                PlayerData data = request.State.Players[account.Id];
                PlayerData.Character owned;
                data.characters.TryGetValue(player.Value, out owned);
                var cards = (owned != null ? owned.arsenal : new List<string>()).Where(data.cards.ContainsKey).ToDictionary(id => id, id => data.cards[id]);
                players[account.Id] = new Dictionary<string, object>
                {
                    { "characters", new Dictionary<string, object> { { player.Value, new { id = player.Value, templateId = player.Value, level = owned != null ? owned.level : 0, elo = account.Elo } } } },
                    { "cards", cards },
                    { "player", account.ToPlayer() }
                };
            }
            return new Dictionary<string, object> { { "players", players } };
        }

        private static Dictionary<string, object> KillReport(Request request)
        {
            request.SessionAccount();
            Battle battle = BattleOf(request);
            var kill = new KeyValuePair<string, string>(request.Get("killerId"), request.Get("deadId") + "@" + request.Get("time"));
            if (!battle.Kills.Contains(kill))
            {
                battle.Kills.Add(kill);
            }
            return new Dictionary<string, object>();
        }

        private static Dictionary<string, object> BattleEnd(Request request)
        {
            Account account = request.SessionAccount();
            Battle battle = BattleOf(request);
            if (!battle.Ended.Add(account.Id))
            {
                throw new CallError(ECallServerError.BadParameters);
            }
            int teams = Math.Max(battle.Teams.Count, 1);
            int position = Math.Min(Math.Max(Number(request, "position"), 1), teams);
            int kills = Math.Min(Number(request, "kills"), battle.KillsBy(account.Id));
            bool won = position == 1;

            int oldElo = account.Elo;
            account.Elo = Math.Max(0, account.Elo + 15 * (teams + 1 - 2 * position));

            int finishXP = 10;
            int winXP = won ? 20 : 0;
            int killXP = 5 * kills;
            int damageXP = Number(request, "damagePoints") / 100;
            int timeXP = Number(request, "time") / 10;
            int xpDelta = finishXP + winXP + killXP + damageXP + timeXP;
            PlayerData data = GameDataCommands.Player(request);
            int levelBefore = data.characters[data.main_player_id].level;
            PlayerData.Character main = data.GiveMainExperience(xpDelta, request.State);

            int goldEarned = 10 * (teams - position + 1) + 2 * kills;
            data.Give("gold", goldEarned);
            var chests = new Dictionary<string, object>();
            string victoryChest = null;
            KillshowData killshow = request.State.Killshow;
            KeyValuePair<string, KillshowData.Arena> arena = killshow.ArenaAt(oldElo);
            string template = arena.Value == null ? null : killshow.chests
                .Where(chest => Enumerable.Range(0, arena.Value.variant + 1).Any(variant => killshow.gachaViews.ContainsKey(chest.Value.gacha + "_" + variant)))
                .Select(chest => chest.Key).FirstOrDefault();
            data.Count("PVP_PLAYED", 1);
            data.Count(won ? "PVP_WIN" : "PVP_LOSE", 1);
            data.Count("PVP_KILL", kills);
            data.Count("HIGHEST_ELO_ACHIEVED", Math.Max(0, account.Elo - data.Counted("HIGHEST_ELO_ACHIEVED")));
            if (won && template != null && data.playerChests.Count < ChestSlots)
            {
                victoryChest = Enumerable.Range(1, ChestSlots).Select(slot => slot.ToString()).First(slot => !data.playerChests.ContainsKey(slot));
                chests[victoryChest] = data.playerChests[victoryChest] = new PlayerData.Chest { id = victoryChest, templateId = template, arena = arena.Key };
            }
            QuestCommands.Progress(data, request.State.Static);
            List<PlayerData.Prize> prizes = null;
            for (int level = levelBefore + 1; level <= main.level && template != null; level++)
            {
                prizes = prizes ?? new List<PlayerData.Prize>();
                prizes.AddRange(ChestCommands.OpenAt(request, data, template, oldElo));
            }

            return new Dictionary<string, object>
            {
                { "position", position },
                { "eloDelta", account.Elo - oldElo },
                { "xpDelta", xpDelta },
                { "timeXP", timeXP },
                { "finishXP", finishXP },
                { "winXP", winXP },
                { "killXP", killXP },
                { "damageXP", damageXP },
                { "victoryChest", victoryChest },
                { "goldEarned", goldEarned },
                { "prizes", prizes },
                { "player", account.ToPlayer() },
                { "rankingData", RankingCommands.RankingData(request) },
                { "dynamicData", new Dictionary<string, object>
                    {
                        { "players", data.players },
                        { "characters", new Dictionary<string, object> { { main.id, main } } },
                        { "items", data.items },
                        { "statistics", data.statistics },
                        { "quests", data.quests },
                        { "playerChests", chests }
                    }
                }
            };
        }

        private static Battle BattleOf(Request request)
        {
            Battle battle;
            if (!request.State.Battles.TryGetValue(request.Get("battleId"), out battle))
            {
                throw new CallError(ECallServerError.BadParameters);
            }
            return battle;
        }

        private static int Number(Request request, string name)
        {
            int value;
            if (!int.TryParse(request.Get(name), out value))
            {
                throw new CallError(ECallServerError.BadParameters);
            }
            return value;
        }
    }
}
