/*
 * Runtime state of one game entity: team and ownership data, visibility flags, skill slots, buffs,
 * and a stats collection. The collection holds max HP, HP, move speed, damage reduction and damage
 * boost. EntityState stores status effects as a 13-bit set, which the skill and immunity checks
 * read. EntitySystem fills the skill slots and waits for runningSkills to reach zero before it
 * removes an entity.
 */
using System;
using System.Collections.Generic;
using Zaltanix.RPG.Stats;
using UniRx;
using UnityEngine;
using Random = UnityEngine.Random;

namespace zaltanix.killshow
{
	public class EntityModel : IModelType
	{
		public const int SKILLS_COUNT = 5;
		public const int CHARACTER_SKILLS_COUNT = 3;

		public EntityController controller;
		public int roomPlayerId;
		public int teamId;
		public bool isLocalTeam;
		public EntityState state;

		public List<BuffModel> buffs;
		public eEntityType type;

		public ReactiveProperty<bool> isVisible;
		public eEntityMinimapType minimapType;

		public float forcedVisibleTimeLeft;
		public bool isForcedInvisible;

		public bool inFogOfWar;

		public float moveSpeed;
		public float aimMoveSpeed;

		/// <summary>
		/// While this is above zero, EntitySystem.ProcessRemoval keeps postponing this entity's
		/// removal.
		/// </summary>
		public int runningSkills;

		public bool isMapPresetEntity;
		public bool isShopEntity;

		public int id { get; set; }
		public bool isTimedForcedVisible { get { return forcedVisibleTimeLeft > 0; } }

		public ReactiveProperty<int> kills;

		/// <summary>
		/// Five fixed slots (SKILLS_COUNT). A slot stays null until EntitySystem.AddSkill fills it,
		/// so readers check for null.
		/// </summary>
		public SkillModel[] skillModels { get; private set; }

		private StatsCollection statsCollection;
		
		// Temporarily Hardcoded Stats
		private IStat HP;
		private IStat MAX_HP;
		private IStat MOVE_SPEED;
		private IStat DMG_REDUCTION;
		private IStat DMG_BOOST;

		public EntityModel(float maxHp, float moveSpeed)
		{
			state = new EntityState();

			MAX_HP = new Stat(StatType.MAX_HP, maxHp);
			HP = new Stat(StatType.HP, maxHp);
			MOVE_SPEED = new Stat(KillShowStatType.MOVE_SPEED, moveSpeed);
			DMG_REDUCTION = new Stat(KillShowStatType.DMG_REDUCTION, 0);
			DMG_BOOST = new Stat(KillShowStatType.DMG_BOOST, 1);

			statsCollection = new StatsCollection(new IStat[] {
				MAX_HP, HP, MOVE_SPEED, DMG_REDUCTION, DMG_BOOST
			});

			buffs = new List<BuffModel>();
			isVisible = new ReactiveProperty<bool>();
			kills = new ReactiveProperty<int>(0);
			
			skillModels = new SkillModel[SKILLS_COUNT];
		}

		/// <summary>
		/// Resets max HP, HP and move speed on an existing model, with HP set back to full; damage
		/// reduction and damage boost keep their current values.
		/// </summary>
		public void Init(float maxHp, float moveSpeed)
		{
			((Stat)MAX_HP).SetModifiedValue(maxHp);
			((Stat)HP).SetModifiedValue(maxHp);
			((Stat)MOVE_SPEED).SetModifiedValue(moveSpeed);
		}
		
		public IStat GetStat(StatType type)
		{
			return statsCollection.GetStat(type);
		}

		public float GetStatValue(StatType type)
		{
			return statsCollection.GetStat(type).GetCurrentValue();
		}

		public bool IsObstacle()
		{
			return type == eEntityType.COVER || type == eEntityType.JUNGLE || type == eEntityType.WALL;
		}

		public bool IsTargetableType()
		{
			return (type == eEntityType.CHARACTER || type == eEntityType.MINION);
		}

		/// <summary>
		/// Linear search by reference; a skill not found also yields 0, the same as the skill in
		/// slot 0.
		/// </summary>
		public int GetSkillIndex(SkillModel skill)
		{
			for (int i = 0; i < skillModels.Length; ++i)
			{
				if (skill == skillModels[i])
				{
					return i;
				}	
			}

			return 0;
		}

		public bool BasicCanRunSkill()
		{
			return !state.GetActive(EEntityState.Stunned) && !state.GetActive(EEntityState.Frozen) &&
			       !state.GetActive(EEntityState.Shocked) && !state.GetActive(EEntityState.Dead);
		}

		/// <summary>
		/// Rooted only blocks skills whose static model moves the character, so a rooted entity may
		/// still use a non-moving skill. Stunned, Frozen, Shocked or Dead block every skill.
		/// </summary>
		public bool CanRunSkill(SkillModel skillModel)
		{
			return BasicCanRunSkill() && !(skillModel.staticModel.moves_character && state.GetActive(EEntityState.Rooted));
		}

		/// <summary>
		/// The parameter hides the state field, so this looks only at the buffs' states, not at the
		/// entity's own bits.
		/// </summary>
		public bool HasBuffsWithState(EEntityState state)
		{
			for (int i = 0; i < buffs.Count; ++i)
			{
				var buff = buffs[i];
				if (buff.state == state)
				{
					return true;
				}
			}
			return false;
		}

		public bool IsImmune()
		{
			return state.GetActive(EEntityState.Immune) || state.GetActive(EEntityState.FluidCamuflage);	
		}

		/// <summary>
		/// True only when an immune state is active and the effect is Burned or Poisoned; an Immune
		/// entity can still be, say, Stunned.
		/// </summary>
		public bool IsImmuneTo(EEntityState state)
		{
			return IsImmune() && IsImmuneToState(state);	
		}

		public static bool IsImmuneState(EEntityState state)
		{
			return state == EEntityState.Immune || state == EEntityState.FluidCamuflage;
		}

		public static bool IsImmuneToState(EEntityState state)
		{
			return state == EEntityState.Burned || state == EEntityState.Poisoned;
		}
	}

	public class EntityState : BitState
	{
		/// <summary>
		/// Thirteen bits, indexed by each EEntityState's integer value.
		/// </summary>
		public EntityState() : base(13)
		{
		}

		public void SetActive(EEntityState act, bool on)
		{
		    this.SetActiveDirect((int) act, on);
		}

		public bool GetActive(EEntityState act)
		{
		    return GetActiveDirect((int) act);
		}

		public void ToggleActive(EEntityState act)
		{
		    this.ToggleActiveDirect((int) act);
		}

		public string[] GetNames()
		{
			string[] names = Enum.GetNames(typeof(EEntityState));
			var list = new List<string>(names);
			// Drops the name at position 13; the enum must have more than 13 names or RemoveAt
			// throws.
			list.RemoveAt(13);

			return list.ToArray();
		}
	}
}
