// Stand-in for the game server: the parts of a player's game data that are KillShow's own (the
// arsenal's cards), and the item stacks and main character's experience its commands change.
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

        public Dictionary<string, Card> cards = new Dictionary<string, Card>();

        /// <summary>
        /// How many items of the template the player holds, in all its stacks.
        /// </summary>
        public int ItemQuantity(string templateId)
        {
            return items.Values.Where(i => i.templateId == templateId).Sum(i => i.quantity);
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
