// Stand-in for the game server: one player's game data, as the client's dynamic model reads it
// from the "game_data" of the register and login replies.
using System.Collections.Generic;
using System.Linq;
using zaltanix.buildings;
using zaltanix.core.model.character;
using zaltanix.corebase;

namespace Zaltanix.GameServer
{
    public class PlayerData
    {
        public Dictionary<string, PlayerDynamicModel> players = new Dictionary<string, PlayerDynamicModel>();
        public Dictionary<string, CharacterDynamicModel> characters = new Dictionary<string, CharacterDynamicModel>();
        public Dictionary<string, ItemDynamicModel> items = new Dictionary<string, ItemDynamicModel>();
        public Dictionary<string, InventoryDynamicModel> inventories = new Dictionary<string, InventoryDynamicModel>();
        public Dictionary<string, BuildingDynamicModel> buildings = new Dictionary<string, BuildingDynamicModel>();
        public string main_player_id;

        /// <summary>
        /// A new player's data: its record under the account's id, and each initial inventory and
        /// character under its template's id; an inventory's initial items fill its first slots,
        /// each stack under its template's id and its slot.
        /// </summary>
        public static PlayerData New(string accountId, StaticData data)
        {
            StaticData.Configuration configuration = data.NewPlayer;
            var player = new PlayerData();
            player.players[accountId] = new PlayerDynamicModel { id = accountId, resources = new Dictionary<string, int>(configuration.initial_resources) };
            foreach (string templateId in configuration.initial_characters)
            {
                player.characters[templateId] = new CharacterDynamicModel { id = templateId, templateId = templateId };
            }
            player.main_player_id = configuration.initial_characters.FirstOrDefault();
            foreach (string templateId in configuration.initial_inventories)
            {
                InventoryStaticModel template = data.inventories[templateId];
                var inventory = new InventoryDynamicModel { id = templateId, templateId = templateId, slots = new string[template.size] };
                for (int slot = 0; slot < template.initial_items.Length; slot++)
                {
                    var item = new ItemDynamicModel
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
        public PlayerDynamicModel Record()
        {
            return players.Values.Single();
        }
    }
}
