// Stand-in for the game server: the player's quests. A new player gets the groups that are open
// and active on register. A group holds its active_quests quests at a time, taken in the order of
// its template's list, each template once: a claimed quest leaves its group, which then takes the
// next. A group goes by its template's id, the id the game finds it by. Each goal's progress is
// what the player holds of its resource, or the count of its statistic, over the goal; a goal of
// the quest's own (LOCAL) context counts from what it was when the quest was given, which the
// quest keeps as its goal_start_amount. A claim gives the quest's rewards once; a quest resolved
// at the server must be completed first.
using System.Collections.Generic;
using System.Linq;
using Zaltanix.Server.Engine;

namespace Zaltanix.GameServer.Commands
{
    public static class QuestCommands
    {
        public static void AddTo(Dictionary<string, Handler> commands)
        {
            Handler register = commands["User/Register"];
            commands["User/Register"] = request =>
            {
                Dictionary<string, object> reply = register(request);
                PlayerData player = (PlayerData)reply["game_data"];
                foreach (StaticData.QuestGroup group in request.State.Static.questGroups.Values.Where(group => group.active_on_register))
                {
                    Open(player, group, request.State.Static);
                }
                Progress(player, request.State.Static);
                return reply;
            };
            commands["Quests/Refresh"] = Refresh;
            commands["Quests/Claim"] = Claim;
        }

        private static Dictionary<string, object> Refresh(Request request)
        {
            PlayerData player = GameDataCommands.Player(request);
            foreach (PlayerData.QuestGroup group in player.questsGroups.Values)
            {
                Fill(player, group, request.State.Static);
            }
            Progress(player, request.State.Static);
            return Reply(player);
        }

        private static Dictionary<string, object> Claim(Request request)
        {
            PlayerData player = GameDataCommands.Player(request);
            PlayerData.QuestGroup group;
            if (!player.questsGroups.TryGetValue(request.Get("questGroup"), out group))
            {
                throw new CallError(ECallServerError.QuestsNotFound);
            }
            string questId = request.Get("questId");
            if (player.ClaimedQuests.Contains(questId))
            {
                throw new CallError(ECallServerError.QuestsAlreadyClaimed);
            }
            PlayerData.Quest quest;
            if (!group.quests.Contains(questId) || !player.quests.TryGetValue(questId, out quest))
            {
                throw new CallError(ECallServerError.QuestsUnableToClaimUnknown);
            }
            StaticData.Quest template = request.State.Static.quests[quest.template_id];
            if (template.resolved_at_server && !quest.is_completed)
            {
                throw new CallError(ECallServerError.QuestsNotComplete);
            }
            for (int i = 0; i < template.reward_resource.Length; i++)
            {
                player.Give(template.reward_resource[i], template.reward_amount[i]);
            }
            player.ClaimedQuests.Add(questId);
            group.Claimed.Add(quest.template_id);
            player.quests.Remove(questId);
            group.quests.Remove(questId);
            Fill(player, group, request.State.Static);
            Progress(player, request.State.Static);
            return Reply(player);
        }

        private static void Open(PlayerData player, StaticData.QuestGroup template, StaticData data)
        {
            int now = (int)Request.Now;
            if (now < template.start_date || now > template.end_date || player.questsGroups.ContainsKey(template.id))
            {
                return;
            }
            var group = new PlayerData.QuestGroup { id = template.id, template_id = template.id, start_date = now };
            player.questsGroups[group.id] = group;
            Fill(player, group, data);
        }

        private static void Fill(PlayerData player, PlayerData.QuestGroup group, StaticData data)
        {
            StaticData.QuestGroup template = data.questGroups[group.template_id];
            var held = group.quests.Select(id => player.quests[id].template_id).ToList();
            foreach (string questTemplate in template.quests.Where(id => !held.Contains(id) && !group.Claimed.Contains(id)))
            {
                if (group.quests.Count >= template.active_quests)
                {
                    break;
                }
                player.QuestsMade++;
                StaticData.Quest made = data.quests[questTemplate];
                var quest = new PlayerData.Quest
                {
                    id = questTemplate + "-" + player.QuestsMade.ToString("000"), template_id = questTemplate, start_time = (int)Request.Now,
                    goal_start_amount = made.goal_value.Select((value, goal) => made.goal_context.ElementAtOrDefault(goal) == "LOCAL" ? Measure(player, made, goal) : 0).ToArray()
                };
                player.quests[quest.id] = quest;
                group.quests.Add(quest.id);
            }
        }

        /// <summary>
        /// Each quest's progress by goal, from 0 to 1, and as the player sees it ("held/goal"); a
        /// quest is completed once it reached every goal.
        /// </summary>
        public static void Progress(PlayerData player, StaticData data)
        {
            foreach (PlayerData.Quest quest in player.quests.Values)
            {
                StaticData.Quest template = data.quests[quest.template_id];
                quest.progress = new float[template.goal_value.Length];
                quest.visual_progress = new string[template.goal_value.Length];
                for (int goal = 0; goal < template.goal_value.Length; goal++)
                {
                    int held = Measure(player, template, goal) - quest.goal_start_amount.ElementAtOrDefault(goal);
                    int reached = System.Math.Min(held, template.goal_value[goal]);
                    quest.progress[goal] = template.goal_value[goal] == 0 ? 1f : (float)reached / template.goal_value[goal];
                    quest.visual_progress[goal] = reached + "/" + template.goal_value[goal];
                }
                quest.is_completed = quest.progress.All(progress => progress >= 1f);
            }
        }

        /// <summary>
        /// What the goal counts now: the resource held, or the statistic.
        /// </summary>
        private static int Measure(PlayerData player, StaticData.Quest template, int goal)
        {
            string check = template.goal_check[goal];
            return check == "CHECK_RESOURCE_AMOUNT" ? player.Held(template.goal_parameter[goal])
                : check == "CHECK_STATISTIC" ? player.Counted(template.goal_parameter[goal]) : 0;
        }

                private static Dictionary<string, object> Reply(PlayerData player)
        {
            var gameData = new Dictionary<string, object>
            {
                { "players", player.players },
                { "quests", player.quests },
                { "questsGroups", player.questsGroups }
            };
            return new Dictionary<string, object> { { "game_data", gameData } };
        }
    }
}
