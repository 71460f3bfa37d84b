// Stand-in for the game server: one player's game data, in the form that the client's dynamic
// model reads from the "game_data" of the register and login replies.
using System.Collections.Generic;
using System.Linq;

namespace Zaltanix.GameServer
{
    public partial class PlayerData
    {
        public class Record
        {
            public string id;
            public Dictionary<string, int> resources;
        }

        public class Character
        {
            public string id;
            public string templateId;
            public int level;
            public int xp;
            public List<string> arsenal = new List<string>();
        }

        public class Item
        {
            public string id;
            public string templateId;
            public int quantity = 1;
            public int level = 1;
        }

        /// <summary>
        /// The id of the item in each slot, null for an empty slot.
        /// </summary>
        public class Inventory
        {
            public string id;
            public string templateId;
            public string[] slots;
        }

        /// <summary>
        /// Times are Unix seconds and flags 1 or 0, as the client's BuildingDynamicModel.
        /// </summary>
        public class Building
        {
            public string id;
            public string templateId;
            public int level;
            public int bIsBuilding;
            public int buildEndTime;
            public int bIsBoosted;
            public int boostEndTime;
            public int storedResources;
            public int lastProductionTime;
        }

        /// <summary>
        /// An opening chest has status OPENING until finish_time (Unix seconds).
        /// </summary>
        public class Chest
        {
            public string id;
            public string templateId;
            public string arena;
            public string status;
            public int finish_time;
        }

        public Dictionary<string, Record> players = new Dictionary<string, Record>();
        public Dictionary<string, Character> characters = new Dictionary<string, Character>();
        public Dictionary<string, Item> items = new Dictionary<string, Item>();
        public Dictionary<string, Inventory> inventories = new Dictionary<string, Inventory>();
        public Dictionary<string, Building> buildings = new Dictionary<string, Building>();
        public Dictionary<string, Chest> playerChests = new Dictionary<string, Chest>();
        public Dictionary<string, Chest> freeChests = new Dictionary<string, Chest>();
        public string main_player_id;

        /// <summary>
        /// A new player's data: its record under the account's id, and each initial inventory,
        /// character (its arsenal the initial cards), card and free chest under its template's id; an inventory's initial items fill
        /// its first slots, each stack under its template's id, the inventory's and its slot.
        /// </summary>
        public static PlayerData New(string accountId, StaticData data)
        {
            StaticData.Configuration configuration = data.NewPlayer;
            var player = new PlayerData();
            player.players[accountId] = new Record { id = accountId, resources = new Dictionary<string, int>(configuration.initial_resources) };
            foreach (string templateId in configuration.initial_characters)
            {
                player.characters[templateId] = new Character { id = templateId, templateId = templateId, arsenal = new List<string>(configuration.initial_cards) };
            }
            player.main_player_id = configuration.initial_characters.FirstOrDefault();
            foreach (string templateId in configuration.initial_cards)
            {
                player.cards[templateId] = new Card { id = templateId, templateId = templateId };
            }
            foreach (string templateId in configuration.free_chests)
            {
                player.freeChests[templateId] = new Chest { id = templateId, templateId = templateId };
            }
            foreach (string templateId in configuration.initial_inventories)
            {
                StaticData.Inventory template = data.inventories[templateId];
                var inventory = new Inventory { id = templateId, templateId = templateId, slots = new string[template.size] };
                for (int slot = 0; slot < template.initial_items.Length; slot++)
                {
                    var item = new Item
                    {
                        id = template.initial_items[slot] + "_" + templateId + "_" + slot,
                        templateId = template.initial_items[slot],
                        quantity = template.initial_quantities[slot]
                    };
                    player.items[item.id] = item;
                    inventory.slots[slot] = item.id;
                }
                player.inventories[inventory.id] = inventory;
            }
            return player;
        }

        /// <summary>
        /// The record of the account's player.
        /// </summary>
        public Record Player()
        {
            return players.Values.Single();
        }
    }
}
