/*
 * Tracks one stat at three levels: the character value, the equipped value (character value plus
 * equipped modifiers and linkers) and the modified value (equipped value plus ordinary modifiers
 * and linkers). Only the modified value is reactive. Setting a level through SetValue, AddValue or
 * SubstractValue recomputes the levels above it. Modifiers and linkers change the stat by having
 * their ApplyTo or UnApplyFrom called on it. Observers subscribe through Where,
 * SubscribeOnValueChange or OnValueDecreased, all of which watch the modified value.
 */
using UniRx;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Zaltanix.RPG.Stats.Linking;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using System;

namespace Zaltanix.RPG.Stats {
	public sealed class Stat : IStat,IStatLinkable {
		public static readonly IStat NullStat = new NullStat();
		public StatType Type { get; private set; }

		private List<StatModifier> equippedModifiers;
		private List<StatLinker> equippedLinkers;
		private List<StatModifier> modifiers;
		private List<StatLinker> linkers;

		protected float characterValue;
		protected float equippedValue;
		protected ReactiveProperty<float> modifiedValue;

		/// <summary>
		/// This holds the last value seen by OnValueDecreased's filter and starts at the base
		/// value.
		/// </summary>
		internal float lastValue {get;private set;}

		public Stat(StatType type, float baseValue) {
			Type = type;
			characterValue = baseValue;
			equippedValue = baseValue;
			lastValue = baseValue;
			modifiedValue = new ReactiveProperty<float>(baseValue);
			equippedModifiers = new List<StatModifier>();
			equippedLinkers = new List<StatLinker>();
			modifiers = new List<StatModifier>();
			linkers = new List<StatLinker>();
		}

		/// <summary>
		/// An enum value outside the three handled cases returns 0.
		/// </summary>
		public float GetValue(EStatValueType valueType) {
			switch (valueType) {
				case EStatValueType.Character:
					return characterValue;
				case EStatValueType.Equipped:
					return equippedValue;
				case EStatValueType.Modified:
					return modifiedValue.Value;
			}
			return 0f;
		}

		/// <summary>
		/// This returns the equipped level, not the character level.
		/// </summary>
		[Obsolete("Use GetValue instead with the appropiate type")]
		public float GetBaseValue() {
			return equippedValue;
		}

		public float GetCurrentValue() {
			return modifiedValue.Value;
		}

		/// <summary>
		/// It stores the value with no recalculation. Modified values go through the reactive
		/// property, so they reach subscribers.
		/// </summary>
		internal void InternalSetValue(EStatValueType valueType,float value) {
			switch (valueType) {
				case EStatValueType.Character:
					characterValue = value;
					break;
				case EStatValueType.Equipped:
					equippedValue = value;
					break;
				case EStatValueType.Modified:
					modifiedValue.Value = value;
					break;
			}
		}

		/// <summary>
		/// For example, SetValue(Character, 12) sets characterValue to 12. It then resets
		/// equippedValue to 12, replays the equipped modifiers and linkers, and rebuilds the
		/// modified value from the result. SetValue(Modified, x) just stores x.
		/// </summary>
		public void SetValue(EStatValueType valueType,float value) {
			InternalSetValue(valueType, value);
			CalculateValue(valueType);
		}

		public void AddValue(EStatValueType valueType,float value) {
			InternalSetValue(valueType, GetValue(valueType) + value);
			CalculateValue(valueType);
		}

		public void SubstractValue(EStatValueType valueType,float value) {
			InternalSetValue(valueType, GetValue(valueType) - value);
			CalculateValue(valueType);
		}

		/// <summary>
		/// These modified-value helpers skip recalculation, so the next rebuild of the modified
		/// level overwrites what they set.
		/// </summary>
		public void AddToModifiedValue(float value) {
			modifiedValue.Value += value;
		}

		public void SubstractFromModifiedValue(float value) {
			modifiedValue.Value -= value;
		}

		public void SetModifiedValue(float value) {
			modifiedValue.Value = value;
		}

		/// <summary>
		/// The reset to characterValue must come first, so the stored equipped modifiers act on a
		/// fresh base instead of stacking on earlier results.
		/// </summary>
		void CalculateEquippedValue() {
			equippedValue = characterValue;
			ApplyModifiers(equippedModifiers);
			ApplyLinkers(equippedLinkers);
			CalculateModifiedValue();
		}

		/// <summary>
		/// The modifiers work on a temporary property, so subscribers of the real one do not see
		/// intermediate steps. The real property is then restored and receives only the final
		/// value, in one assignment.
		/// </summary>
		void CalculateModifiedValue() {
			var prevValue = modifiedValue;
			modifiedValue = new ReactiveProperty<float>(equippedValue);
			ApplyModifiers(modifiers);
			ApplyLinkers(linkers);
			var finalValue = modifiedValue.Value;
			modifiedValue = prevValue;
			modifiedValue.Value = finalValue;
		}

		/// <summary>
		/// Each level rebuilds everything above it: Character rebuilds equipped and then modified,
		/// and Equipped rebuilds modified only.
		/// </summary>
		void CalculateValue(EStatValueType modifiedValueType) {
			switch (modifiedValueType) {
				case EStatValueType.Character:
					CalculateEquippedValue();
					break;
				case EStatValueType.Equipped:
					CalculateModifiedValue();
					break;
				case EStatValueType.Modified:
					//Ignore as there's no way of calculating the modified from itself
					break;
			}
		}

		void ApplyModifiers(List<StatModifier> modifiersToApply) {
			for (int i = 0; i < modifiersToApply.Count;i++) {
				var modifier = modifiersToApply[i];
				modifier.ApplyTo(this);
			}
		}

		void ApplyLinkers(List<StatLinker> linkersToApply) {
			for (int i = 0; i < linkersToApply.Count; i++) {
				var linker = linkersToApply[i];
				linker.ApplyTo(this);
			}
		}

		/// <summary>
		/// The modifier is applied at once. Only non-permanent ones are kept in the list for their
		/// level, so only they are replayed when that level is rebuilt; permanent ones act this
		/// once.
		/// </summary>
		public void AddModifier(StatModifier modifier) {
			if (modifier.IsNull()) {
				Debug.LogError("#Stats# Received modifier is null");
				return;
			}
			modifier.ApplyTo(this);
			if (!modifier.IsPermanent) {
				var modifiers = GetModifiers(modifier.valueType);
				modifiers.Add(modifier);
			}
			CalculateValue(modifier.valueType);
		}

		List<StatModifier> GetModifiers(EStatValueType modifiedValueType) {
			switch (modifiedValueType) {
				case EStatValueType.Character:
					break;
				case EStatValueType.Equipped:
					return equippedModifiers;
				case EStatValueType.Modified:
					return modifiers;
			}
			return null;
		}

		/// <summary>
		/// A modifier not held in its level's list is ignored. Otherwise it is undone, dropped and
		/// its level is rebuilt.
		/// </summary>
		public void DeleteModifier(StatModifier modifier) {
			var modifierList = GetModifiers(modifier.valueType);
			if (modifierList.Contains(modifier)) {
				modifier.UnApplyFrom(this);
				modifierList.Remove(modifier);
				CalculateValue(modifier.valueType);
			}
		}

		/// <summary>
		/// It rebuilds from the level below the cleared one. Clearing Equipped recalculates from
		/// Character, which redoes equipped and modified. Clearing Modified recalculates from
		/// Equipped, which redoes only the modified value.
		/// </summary>
		public void ClearModifiers(EStatValueType valueType) {
			var modifiersList = GetModifiers(valueType);
			modifiersList.Clear();
			CalculateValue(valueType == EStatValueType.Equipped ? EStatValueType.Character : EStatValueType.Equipped);
		}

		/// <summary>
		/// Both modifier lists are emptied and everything is rebuilt from the character value.
		/// Linkers are kept and reapplied.
		/// </summary>
		public void ClearModifiers() {
			equippedModifiers.Clear();
			modifiers.Clear();
			CalculateValue(EStatValueType.Character);
		}

		/// <summary>
		/// The linker joins the modified-level list and is applied at once, with no full
		/// recalculation.
		/// </summary>
		public void AddLinker(StatLinker linker) {
			if (linker.IsNull()) {
				Debug.LogError("#Stat# Trying to add a null linker");
				return;
			}
			linkers.Add(linker);
			linker.ApplyTo(this);
		}

		public void ClearLinkers() {
			// It iterates a copy, because RemoveLinker removes entries from linkers while the loop
			// runs.
			foreach (var linker in linkers.ToList()) {
				RemoveLinker(linker);
			}
			linkers.Clear();
		}

		/// <summary>
		/// The linker is removed from the list before it is undone. Unknown linkers are ignored.
		/// </summary>
		public void RemoveLinker(StatLinker linker) {
			if (linker.IsNull()) {
				Debug.LogError("#Stat# Trying to remove a null linker");
				return;
			}
			if (linkers.Contains(linker)) {
				linkers.Remove(linker);
				linker.UnApplyFrom(this);
			}
		}

		List<StatLinker>GetLinkers(EStatValueType modifiedValueType) {
			switch (modifiedValueType) {
				case EStatValueType.Character:
					break;
				case EStatValueType.Equipped:
					return equippedLinkers;
				case EStatValueType.Modified:
					return linkers;
			}
			return null;
		}

		public IObservable<float> Where(Func<float, bool> predicate) {
			return modifiedValue.Where(predicate);
		}

		public IObservable<float> SubscribeOnValueChange() {
			return modifiedValue.AsObservable();		
		}

		/// <summary>
		/// The filter also updates lastValue, so a value passes only if it is below the previous
		/// one. For example, with lastValue 10, 8 passes and stores 8, then 9 is blocked but stores
		/// 9. All subscriptions share lastValue.
		/// </summary>
		public IObservable<float> OnValueDecreased() {
			return modifiedValue.Where(x => {
				if (x < lastValue) {
					lastValue = x;
					return true;
				}
				lastValue = x;
				return false;
			});
		}
	}
}
