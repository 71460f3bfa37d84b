/*
 * Keeps at most one IStat for each StatType, keyed by the stat's own Type. Stats passed to the
 * constructors must have distinct types. AddStat instead replaces any stat already held for that
 * type. Modifiers are routed to the stat matching their type, and modifiers for missing types are
 * dropped without notice. GetStat returns NullStat for missing types, so callers never receive
 * null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Zaltanix.RPG.Stats{
	public class StatsCollection : IEnumerable<IStat> {
		private Dictionary<StatType ,IStat> stats;

		public StatsCollection(params IStat[] stats) : this(new List<IStat>(stats)) {
		}

		/// <summary>
		/// Two stats with the same Type make Dictionary.Add throw an ArgumentException here.
		/// </summary>
		public StatsCollection(List<IStat> stats) {
			this.stats = new Dictionary<StatType, IStat>();
			foreach (var stat in stats) {
				this.stats.Add(stat.Type,stat);
			}
		}
		
		public void AddStats(params IStat[] stats) {
			foreach (var stat in stats) {
				AddStat (stat);
			}
		}

		public void AddStat(IStat stat) {
			if (!stats.ContainsKey(stat.Type)) {
				stats.Add(stat.Type, stat);
			} else {
				stats[stat.Type] = stat;
			}
		}

		/// <summary>
		/// On a miss, TryGetValue overwrites stat with null, so NullStat has to be assigned again
		/// inside the if.
		/// </summary>
		public IStat GetStat(StatType statType) {
			IStat stat = Stat.NullStat as IStat;
			if (!stats.TryGetValue(statType,out stat)) {
				stat = Stat.NullStat;
			}
			return stat;
		}

		public bool HasStat(StatType statType) {
			if (stats.ContainsKey(statType)) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// If the modifier's type has no stat here, nothing happens.
		/// </summary>
		public void AddModifier(StatModifier modifier){
			IStat stat = null;
			if (stats.TryGetValue(modifier.type, out stat)) {
				stat.AddModifier(modifier);
			}
		}

		public void AddModifierList(IEnumerable<StatModifier> modifiers) {
			foreach (var modifier in modifiers) {
				AddModifier(modifier);
			}
		}

		public void RemoveModifier(StatModifier modifier) {
			IStat stat = null;
			if (stats.TryGetValue(modifier.type, out stat)) {
				stat.DeleteModifier(modifier);
			}
		}

		public void RemoveModifierList(IEnumerable<StatModifier> modifiers) {
			foreach (var modifier in modifiers) {
				RemoveModifier(modifier);
			}
		}
		
		/// <summary>
		/// The cast makes this call the IEnumerable overload instead of calling itself.
		/// </summary>
		public void RemoveModifierList(params StatModifier[] stats) {
			RemoveModifierList (stats as IEnumerable<StatModifier>);
		}
		
		/// <summary>
		/// A missing type is routed to NullStat.
		/// </summary>
		public void ClearModifiersOfStat(StatType type) {
			GetStat(type).ClearModifiers();
		}
		
		public void Clear() {
			stats.Clear();
		}

		/// <summary>
		/// Both enumerators follow the dictionary's value order, which is not guaranteed to be
		/// insertion order.
		/// </summary>
		public IEnumerator<IStat> GetEnumerator (){
			return stats.Values.GetEnumerator();
		}
		IEnumerator IEnumerable.GetEnumerator (){
			return stats.Values.GetEnumerator();
		}
	}
}
