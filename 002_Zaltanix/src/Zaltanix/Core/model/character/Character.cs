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
            float hp = HpAtLevel();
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
            set { Data.level = value; }
        }

        /// <summary>
        /// How many levels the character has: one HP value per level in its template.
        /// </summary>
        public int MaxLevel
        {
            get { return Template.HP.Length; }
        }

        /// <summary>
        /// Brings the HP stats to the current level's, after the level changed.
        /// </summary>
        public void Init()
        {
            float hp = HpAtLevel();
            ((Stat)statsCollection.GetStat(StatType.MAX_HP)).SetModifiedValue(hp);
            ((Stat)statsCollection.GetStat(StatType.HP)).SetModifiedValue(hp);
        }

        private float HpAtLevel()
        {
            int[] hps = Template.HP;
            return hps.Length > 0 ? hps[System.Math.Max(0, System.Math.Min(Data.level, hps.Length - 1))] : 0f;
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
