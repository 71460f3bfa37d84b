// Stand-in for the game server: the game's static data, read from the game_data.json that ships
// with the game (its "gameData" object).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using zaltanix.buildings;
using zaltanix.corebase;

namespace Zaltanix.GameServer
{
    public class StaticData
    {
        public static readonly string DefaultPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets", "Tests", "GameData", "game_data.json");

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

        public Dictionary<string, ItemStaticModel> items = new Dictionary<string, ItemStaticModel>();
        public Dictionary<string, InventoryStaticModel> inventories = new Dictionary<string, InventoryStaticModel>();
        public Dictionary<string, BuildingStaticModel> buildings = new Dictionary<string, BuildingStaticModel>();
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
