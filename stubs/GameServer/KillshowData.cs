// Stand-in for the game server: KillShow's static data that its meta commands read (the arsenal's
// cards, the characters' levels, chests, the gacha views of their prizes, arenas, the incremental
// flash sales and the characters' in-game prices), from the Killshow/game_data.json that the
// client reads too.
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Newtonsoft.Json;

namespace Zaltanix.GameServer
{
    public class KillshowData
    {
        public static readonly string DefaultPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets", "Killshow", "game_data.json");

        /// <summary>
        /// A card's or a character's levels: what reaching each level costs (fragments of an item,
        /// an amount of a resource) and the experience it gives the player's main character.
        /// </summary>
        public class Levels
        {
            public int max_level;
            public string[] evolution_items = new string[0];
            public int[] evolution_quantity = new int[0];
            public string[] evolution_resources = new string[0];
            public int[] evolution_amounts = new int[0];
            public int[] experience_obtained = new int[0];
        }

        public class Character
        {
            public int rarity;
            public int[] HP = new int[0];
            public int[] ExperienceRequired = new int[0];
            public string[] EvolutionItems = new string[0];
            public int[] EvolutionQuantity = new int[0];
            public string[] EvolutionResources = new string[0];
            public int[] EvolutionAmount = new int[0];
            public int[] experience_obtained = new int[0];
        }

        public class Chest
        {
            public string gacha;
            public int time_to_open;
            public int open_price;
        }

        public class GachaView
        {
            public int min_gold;
            public int max_gold;
            public int tokens;
        }

        public class Arena
        {
            public int min_elo;
            public int variant;
            public string[] arsenal = new string[0];
        }

        public class Item
        {
            public string entity_id;
        }

        /// <summary>
        /// Tokens of a character for a price; a player's sale of it lasts duration seconds (only
        /// the server reads that).
        /// </summary>
        public class FlashSale
        {
            public string resource;
            public int price;
            public int tokens;
            public int duration;
        }

        /// <summary>
        /// The price of a character of that rarity.
        /// </summary>
        public class CharacterInGame
        {
            public int rarity;
            public string resource;
            public int price;
        }

        public Dictionary<string, Levels> arsenal = new Dictionary<string, Levels>();
        public Dictionary<string, Character> characters = new Dictionary<string, Character>();
        public Dictionary<string, Chest> chests = new Dictionary<string, Chest>();
        public Dictionary<string, GachaView> gachaViews = new Dictionary<string, GachaView>();
        public Dictionary<string, Arena> arenas = new Dictionary<string, Arena>();
        public Dictionary<string, Item> items = new Dictionary<string, Item>();
        public Dictionary<string, FlashSale> incrementalFlashSales = new Dictionary<string, FlashSale>();
        public Dictionary<string, CharacterInGame> characterInGame = new Dictionary<string, CharacterInGame>();

        public static KillshowData Load(string path)
        {
            return JsonConvert.DeserializeObject<KillshowData>(File.ReadAllText(path));
        }

        /// <summary>
        /// The arena of the elo: the one of the highest min_elo the elo reaches (no value when none).
        /// </summary>
        public KeyValuePair<string, Arena> ArenaAt(int elo)
        {
            return arenas.Where(a => a.Value.min_elo <= elo).OrderBy(a => a.Value.min_elo).LastOrDefault();
        }

        /// <summary>
        /// The entry of a level's table, the last serving past its end.
        /// </summary>
        public static T At<T>(T[] values, int level)
        {
            return values[Math.Max(0, Math.Min(level, values.Length - 1))];
        }
    }
}
