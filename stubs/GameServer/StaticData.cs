// Stand-in for the game server: the game's static data, read from the game_data.json that ships
// with the game (KillShow's; the sample game's, under its "gameData" object, for the framework's
// tests). The server reads the parts its commands need.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Zaltanix.GameServer
{
    public class StaticData
    {
        public static readonly string DefaultPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets", "Killshow", "game_data.json");

        /// <summary>
        /// The sample game's data, which the framework's integration tests play with.
        /// </summary>
        public static readonly string SamplePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets", "Tests", "GameData", "game_data.json");

        public class Item
        {
            public string id;
            public int max_stack = 1;
            public int max_level = 1;
            public string[] craft_items = new string[0];
            public int[] craft_amounts = new int[0];
        }

        public class Inventory
        {
            public int size;
            public string[] initial_items = new string[0];
            public int[] initial_quantities = new int[0];
        }

        /// <summary>
        /// Indexed by level, as the client's BuildingStaticModel.
        /// </summary>
        public class Building
        {
            public string id;
            public int[] build_time = new int[0];
            public string production_resource;
            public float[] production = new float[0];
            public int[] capacity = new int[0];
            public int boost_factor = 1;
            public int boost_time;
        }

        /// <summary>
        /// What a new player starts with: these inventories, filled with their initial items, these
        /// characters, the first of them the main one, these resources, these arsenal cards and a
        /// free chest of each of these templates.
        /// </summary>
        public class Configuration
        {
            public string[] initial_inventories = new string[0];
            public string[] initial_characters = new string[0];
            public Dictionary<string, int> initial_resources = new Dictionary<string, int>();
            public string[] initial_cards = new string[0];
            public string[] free_chests = new string[0];
        }

        public class Quest
        {
            public string id;
            public string[] reward_resource = new string[0];
            public int[] reward_amount = new int[0];
            public string[] goal_check = new string[0];
            public string[] goal_context = new string[0];
            public string[] goal_parameter = new string[0];
            public int[] goal_value = new int[0];
            public bool resolved_at_server;
        }

        public class QuestGroup
        {
            public string id;
            public int start_date;
            public int end_date;
            public bool active_on_register;
            public int active_quests;
            public string[] quests = new string[0];
        }

        /// <summary>
        /// A prize wheel, and what a spin costs (nothing when amount is 0).
        /// </summary>
        public class GachaSpin
        {
            public string resource;
            public int amount;
            public string[] prizes = new string[0];
            public int[] amounts = new int[0];
            public int[] weights = new int[0];
        }

        public class InApp
        {
            public string id;
            public string sku;
            public string resource1;
            public int amount1;
            public string resource2;
            public int amount2;
        }

        public class InGame
        {
            public string resource;
            public int amount;
            public string result_resource;
            public int amount_result;
            public string chest_id;
        }

        /// <summary>
        /// A sale of an in-app that the server offers each new player for duration seconds; only
        /// the server reads it.
        /// </summary>
        public class Sale
        {
            public string id;
            public string in_app;
            public int duration;
        }

        /// <summary>
        /// A message that the server sends each new player, claimable for duration seconds; only
        /// the server reads it.
        /// </summary>
        public class InBoxMessage
        {
            public string id;
            public string from;
            public string title;
            public string text;
            public PlayerData.Prize[] loot = new PlayerData.Prize[0];
            public int duration;
        }

        /// <summary>
        /// The data as the client receives it.
        /// </summary>
        public JObject Json { get; private set; }

        public Dictionary<string, Item> items = new Dictionary<string, Item>();
        public Dictionary<string, Inventory> inventories = new Dictionary<string, Inventory>();
        public Dictionary<string, Building> buildings = new Dictionary<string, Building>();
        public Dictionary<string, Configuration> configurations = new Dictionary<string, Configuration>();
        public Dictionary<string, Quest> quests = new Dictionary<string, Quest>();
        public Dictionary<string, QuestGroup> questGroups = new Dictionary<string, QuestGroup>();
        public Dictionary<string, GachaSpin> gachaSpins = new Dictionary<string, GachaSpin>();
        public Dictionary<string, InApp> inApps = new Dictionary<string, InApp>();
        public Dictionary<string, InGame> inGames = new Dictionary<string, InGame>();
        public Dictionary<string, Sale> sales = new Dictionary<string, Sale>();
        public Dictionary<string, InBoxMessage> inbox = new Dictionary<string, InBoxMessage>();

        /// <summary>
        /// The first configuration, as the client reads it.
        /// </summary>
        public Configuration NewPlayer
        {
            get { return configurations.Values.First(); }
        }

        public static StaticData Load(string path)
        {
            JObject root = JObject.Parse(File.ReadAllText(path));
            var json = (JObject)root["gameData"] ?? root;
            var data = json.ToObject<StaticData>();
            data.Json = json;
            return data;
        }
    }
}
