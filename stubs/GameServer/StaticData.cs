// Stand-in for the game server: the game's static data, read from the game_data.json that ships
// with the game (its "gameData" object). The server reads the parts its commands need.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Zaltanix.GameServer
{
    public class StaticData
    {
        public static readonly string DefaultPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets", "Tests", "GameData", "game_data.json");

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
        /// characters, the first of them the main one, and these resources.
        /// </summary>
        public class Configuration
        {
            public string[] initial_inventories = new string[0];
            public string[] initial_characters = new string[0];
            public Dictionary<string, int> initial_resources = new Dictionary<string, int>();
        }

        /// <summary>
        /// The data as the client receives it.
        /// </summary>
        public JObject Json { get; private set; }

        public Dictionary<string, Item> items = new Dictionary<string, Item>();
        public Dictionary<string, Inventory> inventories = new Dictionary<string, Inventory>();
        public Dictionary<string, Building> buildings = new Dictionary<string, Building>();
        public Dictionary<string, Configuration> configurations = new Dictionary<string, Configuration>();

        /// <summary>
        /// The first configuration, as the client reads it.
        /// </summary>
        public Configuration NewPlayer
        {
            get { return configurations.Values.First(); }
        }

        public static StaticData Load(string path)
        {
            var json = (JObject)JObject.Parse(File.ReadAllText(path))["gameData"];
            var data = json.ToObject<StaticData>();
            data.Json = json;
            return data;
        }
    }
}
