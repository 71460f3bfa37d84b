// Stand-in for the game server: the parts of a player's game data that are KillShow's own (the
// arsenal's cards, the incremental flash sales), and the item stacks and main character's
// experience its commands change.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Zaltanix.GameServer
{
    public partial class PlayerData
    {
        public class Card
        {
            public string id;
            public string templateId;
            public int level;
        }

        /// <summary>
        /// A sale of a character's tokens, from startTime to endTime (Unix seconds); shown until
        /// bought.
        /// </summary>
        public class FlashSale
        {
            public string templateId;
            public string characterId;
            public int startTime;
            public int endTime;
            public bool show;
        }

        public Dictionary<string, Card> cards = new Dictionary<string, Card>();

        /// <summary>
        /// By the number of the sale's template.
        /// </summary>
        public Dictionary<int, FlashSale> incrementalFlashSales = new Dictionary<int, FlashSale>();

        /// <summary>
        /// How many items of the template the player holds, in all its stacks.
        /// </summary>
        public int ItemQuantity(string templateId)
        {
            return items.Values.Where(i => i.templateId == templateId).Sum(i => i.quantity);
        }

        /// <summary>
        /// Adds that many items of the template to its first stack, or to a new one.
        /// </summary>
        public void GiveItems(string templateId, int quantity)
        {
            Item stack = items.Values.FirstOrDefault(i => i.templateId == templateId);
            if (stack == null)
            {
                stack = items[templateId] = new Item { id = templateId, templateId = templateId, quantity = 0 };
            }
            stack.quantity += quantity;
        }

        /// <summary>
        /// Takes that many items of the template, from its stacks in turn; an emptied stack goes.
        /// </summary>
        public void TakeItems(string templateId, int quantity)
        {
            foreach (Item stack in items.Values.Where(i => i.templateId == templateId).ToList())
            {
                int taken = System.Math.Min(stack.quantity, quantity);
                stack.quantity -= taken;
                quantity -= taken;
                if (stack.quantity <= 0)
                {
                    items.Remove(stack.id);
                }
            }
        }

        /// <summary>
        /// Gives the main character experience: each requirement it reaches (its template's
        /// ExperienceRequired at its level, the last serving past the end) is spent for a level.
        /// </summary>
        public Character GiveMainExperience(int experience, ServerState state)
        {
            Character main = characters[main_player_id];
            KillshowData.Character killshowTemplate;
            int[] required = state.Killshow.characters.TryGetValue(main.templateId, out killshowTemplate)
                ? killshowTemplate.ExperienceRequired
                : ((JArray)state.Static.Json["characters"][main.templateId]["ExperienceRequired"]).ToObject<int[]>();
            main.xp += experience;
            while (required.Length > 0 && main.xp >= KillshowData.At(required, main.level))
            {
                main.xp -= KillshowData.At(required, main.level);
                main.level++;
            }
            return main;
        }
    }
}
