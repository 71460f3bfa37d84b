// Stand-in for the game server: the parts of a player's game data that are quests, sales, the
// inbox and friends, in the form the client's dynamic model reads them.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Zaltanix.GameServer
{
    public partial class PlayerData
    {
        /// <summary>
        /// Something given: json is the resource's (or, of Type ITEMS, the item's) id, value the
        /// amount.
        /// </summary>
        public class Prize
        {
            public string Type = "RESOURCES";
            public string json;
            public int value;
        }

        public class Quest
        {
            public string id;
            public string template_id;
            public int start_time;
            public bool is_completed;
            public bool is_claimed;
            public float[] progress;
            public string[] visual_progress;
            public int[] goal_start_amount;
        }

        public class QuestGroup
        {
            public string id;
            public string template_id;
            public int start_date;
            public List<string> quests = new List<string>();
            /// <summary>
            /// The templates of the group's quests claimed.
            /// </summary>
            [JsonIgnore] public HashSet<string> Claimed = new HashSet<string>();
        }

        public class Sale
        {
            public string id;
            public string in_app;
            public int start_time;
            public int end_time;
        }

        public class Text
        {
            public string text;
        }

        public class MessageBody
        {
            public Text text;
            public Prize[] loot;
        }

        public class Message
        {
            public string id;
            public string from;
            public Text title;
            public MessageBody body;
            public int expiration;
        }

        public class InBox
        {
            public Dictionary<string, Message> messages = new Dictionary<string, Message>();
        }

        public class Friend
        {
            public string Nick;
            public string Avatar;
            public int Level;
            public int elo;
        }

        /// <summary>
        /// By nick, as the client shows them; rebuilt from the ids whenever they change.
        /// </summary>
        public class FriendList
        {
            public Dictionary<string, Friend> friends = new Dictionary<string, Friend>();
            public Dictionary<string, Friend> invitations = new Dictionary<string, Friend>();
            public Dictionary<string, Friend> invited = new Dictionary<string, Friend>();
        }

        public class SuggestedFriends
        {
            public Dictionary<string, Friend> players = new Dictionary<string, Friend>();
        }

        public Dictionary<string, Quest> quests = new Dictionary<string, Quest>();
        public Dictionary<string, QuestGroup> questsGroups = new Dictionary<string, QuestGroup>();
        public Dictionary<string, Sale> sales = new Dictionary<string, Sale>();
        public InBox inbox = new InBox();
        public FriendList friends = new FriendList();
        public SuggestedFriends suggestedFriends = new SuggestedFriends();

        /// <summary>
        /// The quests claimed; a quest id is never given again.
        /// </summary>
        [JsonIgnore] public HashSet<string> ClaimedQuests = new HashSet<string>();
        [JsonIgnore] public int QuestsMade;

        /// <summary>
        /// The player's statistics (the battles it played, won and lost, its kills, its highest
        /// elo), by id; its quests' CHECK_STATISTIC goals count them.
        /// </summary>
        public Dictionary<string, Statistic> statistics = new Dictionary<string, Statistic>();

        public class Statistic
        {
            public string id;
            public int int_value;
        }

        /// <summary>
        /// Account ids: the friends, who asked this player to be friends, whom this player asked.
        /// </summary>
        [JsonIgnore] public HashSet<string> FriendIds = new HashSet<string>();
        [JsonIgnore] public HashSet<string> InvitationIds = new HashSet<string>();
        [JsonIgnore] public HashSet<string> InvitedIds = new HashSet<string>();

        /// <summary>
        /// Adds to the player's resource (a negative amount takes).
        /// </summary>
        public void Give(string resource, int amount)
        {
            Dictionary<string, int> resources = Player().resources;
            int held;
            resources.TryGetValue(resource, out held);
            resources[resource] = held + amount;
        }

        /// <summary>
        /// Adds to the player's statistic, which starts at none.
        /// </summary>
        public void Count(string id, int amount)
        {
            Statistic statistic;
            if (!statistics.TryGetValue(id, out statistic))
            {
                statistic = statistics[id] = new Statistic { id = id };
            }
            statistic.int_value += amount;
        }

        public int Counted(string id)
        {
            Statistic statistic;
            return statistics.TryGetValue(id, out statistic) ? statistic.int_value : 0;
        }

        public int Held(string resource)
        {
            int held;
            Player().resources.TryGetValue(resource, out held);
            return held;
        }
    }
}
