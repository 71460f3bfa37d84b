using System.Collections.Generic;
using Zaltanix.RPG.Stats;
using zaltanix.corebase;

namespace zaltanix.core.model.character
{
    /// <summary>
    /// A character of the player: its template, its data, its stats and the items it wears. Its
    /// HP and MAX_HP start at the template's HP for its level (the last one past the table's end).
    /// </summary>
    public class Character
    {
        protected readonly Dictionary<string, LevelingStaticModel> leveling;
        protected readonly Dictionary<string, Inventory> inventories;

        public Character(CharacterStaticModel template, CharacterDynamicModel data,
            Dictionary<string, LevelingStaticModel> leveling, Dictionary<string, Inventory> inventories)
        {
            Template = template;
            Data = data;
            this.leveling = leveling;
            this.inventories = inventories;
            int[] hps = template.HP;
            float hp = hps.Length > 0 ? hps[System.Math.Max(0, System.Math.Min(data.level, hps.Length - 1))] : 0f;
            statsCollection = new StatsCollection(new Stat(StatType.MAX_HP, hp), new Stat(StatType.HP, hp));
            EquippedItems = new Item[0];
        }

        public CharacterStaticModel Template { get; private set; }
        public CharacterDynamicModel Data { get; private set; }
        public StatsCollection statsCollection { get; private set; }
        public Item[] EquippedItems { get; private set; }

        /// <summary>
        /// Set when the warehouse resolves the character's references.
        /// </summary>
        public Character EvolutionTarget { get; set; }

        public float GetStatValue(StatType type)
        {
            return statsCollection.GetStat(type).GetCurrentValue();
        }

        public string Id
        {
            get { return Data.id; }
        }

        public string TemplateId
        {
            get { return Data.templateId; }
        }

        public int Level
        {
            get { return Data.level; }
        }

        /// <summary>
        /// Subclasses add their stats to statsCollection here.
        /// </summary>
        public virtual void SetupStats()
        {
        }

        public void EquipItems(Item[] items)
        {
            EquippedItems = items;
        }
    }
}
