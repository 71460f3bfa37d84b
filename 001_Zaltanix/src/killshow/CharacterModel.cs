/*
 * Wraps a character's static template and dynamic data, adds a move-speed stat, and holds the
 * character's arsenal cards. The constructor runs in a fixed order: it stores the config, creates
 * an empty arsenal list, registers stats, then equips an empty item set. The arsenal list is
 * filled later by CharacterSystem or CharacterWarehouse. Properties and lookups read per-level
 * arrays on Template. Most properties look one level ahead, at Level + 1. Out-of-range levels give
 * either a clamped entry or int.MaxValue.
 */
using UnityEngine;
using System.Collections.Generic;
using Zaltanix.RPG.Stats;
using System.Linq;
using zaltanix.core.model.character;
using zaltanix.corebase;

namespace zaltanix.killshow
{
	public class CharacterModel : Character, IModelType
	{
		public enum EControlType
		{
			AimJoystick,
			MoveJoystick,
			TwoJoysticks,
			AimSwipe,
		}

		public CharacterController controller;
		public EntityModel entityModel;
		public EControlType controlType;

		IStat MOVE_SPEED;

		ConfigurationStaticModel _config;
		
		internal CharacterModel(
			CharacterStaticModel newStaticModel, 
			CharacterDynamicModel newDynamicModel, 
			Dictionary<string, LevelingStaticModel> leveling, 
			Dictionary<string, Inventory> inventories,
			ConfigurationStaticModel config) : base(newStaticModel, newDynamicModel, leveling, inventories)
		{
			// The config is stored before SetupStats runs, so it is already set whenever stats are
			// built.
			_config = config;
			// The list starts empty; callers add CardModel entries after construction, so it must
			// exist before the model is handed out.
			this.arsenalCards = new List<CardModel>();
			SetupStats ();
			// An empty array equips no items.
			this.EquipItems(new Item[0]);
		}

		#region Properties
		public CharacterStaticModel staticModel {
			get { return (CharacterStaticModel)Template; }
		}
		public CharacterDynamicModel dynamicModel {
			get { return (CharacterDynamicModel)Data; }
		}
		public int id { get; set; }
		public int[] maxHps { 
			get { return Template.HP; } 
		}
		public List<CardModel> arsenalCards { get; private set; }

		public string fragmentType {
			// Like the other requirement properties, this asks about the next level (Level + 1),
			// the one being upgraded to.
			get { return GetFragmentTypeRequired (Level + 1); }
		}
		public int fragmentsRequired {
			get { return GetFragmentQuantityRequired (Level + 1); }
		}
		public int experienceObtained {
			get { 
				int[] expValues = staticModel.experience_obtained;
				// The index is clamped to the last entry: with 5 values and Level 9, Level + 1 is
				// 10 and expValues[4] is returned.
				return expValues[Mathf.Min(Level + 1, expValues.Length - 1)];
			}
		}
		public int resourcesRequired {
			get { return GetUpgradeResourceQuantityRequired (this.Level + 1); }
		}
		public string resourcesTypeRequired {
			get { return GetUpgradeResourceTypeRequired (this.Level + 1); }
		}
		#endregion
		public override void SetupStats()
		{
			// The stat's base value comes straight from the template's move_speed;
			// CreateCharacterEntityModel later reads it through GetStatValue.
			MOVE_SPEED = new Stat(KillShowStatType.MOVE_SPEED, staticModel.move_speed);

			statsCollection.AddStats(MOVE_SPEED);
		}
		#region Functions
		public int GetMaxHp(int level)
		{
			// Both ends are clamped: level -1 reads maxHps[0], and level 20 with 10 entries reads
			// maxHps[9].
			level = Mathf.Clamp(level, 0, maxHps.Length-1);
			return maxHps[level];
		}

		public int GetExperienceRequired(int level)
		{
			// An out-of-range level returns int.MaxValue, a requirement that can never be met, so
			// callers see no further step.
			if (level < 0)
			{
				return int.MaxValue;
			}
			if (level >= Template.ExperienceRequired.Length)
			{
				return int.MaxValue;
			}

			return Template.ExperienceRequired[level];
		}
        public string GetFragmentTypeRequired(int level)
        {
			// Type lookups clamp to the first or last entry rather than using a sentinel, so past
			// the table the last fragment type repeats.
			if (level < 0)
			{
				return Template.EvolutionItems[0];
			}
			if (level >= Template.EvolutionItems.Length)
			{
				return Template.EvolutionItems[Template.EvolutionItems.Length-1];
			}
			return Template.EvolutionItems[level];
		}
        public int GetFragmentQuantityRequired(int level)
        {
			// Quantities use the int.MaxValue sentinel outside the table, unlike the type lookup
			// above.
			if (level < 0)
			{
				return int.MaxValue;
			}
			if (level >= Template.EvolutionQuantity.Length)
			{
				return int.MaxValue;
			}
			return Template.EvolutionQuantity[level];
		}

		public string GetUpgradeResourceTypeRequired(int level)
		{
			//最低值
			if (level < 0)
			{
				// A negative level falls back to the first resource type.
				return Template.EvolutionResources[0];
			}
			if (level >= Template.EvolutionResources.Length)
			{
				return Template.EvolutionResources[Template.EvolutionResources.Length - 1];
			}
			return Template.EvolutionResources[level];
		}
		public int GetUpgradeResourceQuantityRequired(int level)
		{
			// As with fragments, an out-of-range level makes the upgrade amount unreachable.
			if (level < 0)
			{
				return int.MaxValue;
			}
			if (level >= Template.EvolutionAmount.Length)
			{
				return int.MaxValue;
			}
			return Template.EvolutionAmount[level];
		}

		public float CalculateMaxHp(int level)
		{
			// Only the upper end is clamped: level 12 with 10 HP entries returns HP[9].
			int lidx = Mathf.Min(level, Template.HP.Length-1);
			return Template.HP[lidx];
		}

		#endregion
	}
}
