/*
 * Creates stat modifiers, either from explicit helpers or by parsing short text. The subtracting
 * helpers reuse the add and multiply types with the value negated. Parse reads an optional leading
 * symbol to pick the modifier kind, then parses the rest as an invariant-culture float.
 */
using System.Globalization;

namespace Zaltanix.RPG.Stats{
	public class StatModifierFactory {
		public StatModifierFactory() {
		}

		public StatModifier CreateAddModifier(StatType type,string id,float value,bool permanent = false, EStatValueType valueType = EStatValueType.Modified) {
			return new AddStatModifier(type,id,value,permanent,valueType);
		}

		public StatModifier CreateMultModifier(StatType type,string id,float value,bool permanent = false, EStatValueType valueType = EStatValueType.Modified) {
			return new MultiplyStatModifier(type,id,value,permanent,valueType);
		}

		/// <summary>
		/// For example, a value of 5 produces an AddStatModifier holding -5.
		/// </summary>
		public StatModifier CreateSubModifier(StatType type,string id,float value,bool permanent = false, EStatValueType valueType = EStatValueType.Modified) {
			return new AddStatModifier(type,id,-value,permanent,valueType);
		}

		/// <summary>
		/// The multiply modifier stores -value, so a value of 2 is kept as -2.
		/// </summary>
		public StatModifier CreateSubMultModifier(StatType type,string id,float value,bool permanent = false, EStatValueType valueType = EStatValueType.Modified) {
			return new MultiplyStatModifier(type,id,-value,permanent,valueType);
		}

		/// <summary>
		/// Worked cases: "%15" gives a PercentageStatModifier of 15, or a rounded one when round is
		/// set; "*1.5" gives a multiply of 1.5; "20" gives an add of 20; "abc" gives NullModifier.
		/// Percentage results always target Modified and ignore valueType. Every parsed modifier
		/// has an empty id.
		/// </summary>
		public StatModifier Parse(string v, StatType type, bool permanent, bool round=false, EStatValueType valueType = EStatValueType.Modified) {
			v = v.ToLower();
			var value = string.Empty;
			var sing = string.Empty;
			if (v.StartsWith("%")) {
				sing ="%";
				value = v.Substring(1);
			} else if (v.StartsWith("*")) {
				sing = "*";
				value = v.Substring(1);
			} else {
				value = v;
			}

			float val;
			// The invariant culture means "1.5" parses on any device locale. "1,5" fails, because
			// NumberStyles.Float allows no group separators.
			if(float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out val) ) {
				if (sing.Equals("%") && !round) {
					return new PercentageStatModifier(type,string.Empty,val,permanent,EStatValueType.Modified);
				} else if (sing.Equals("%") && round) {
					return new RoundedPercentageStatModifier(type, string.Empty, val, permanent, EStatValueType.Modified);
				} else if (sing.Equals("*")) {
					return new MultiplyStatModifier(type,string.Empty, val,permanent,valueType);
				} else {
					return new AddStatModifier(type,string.Empty, val,permanent,valueType);
				}
			} else {
				return StatModifier.NullModifier;
			}
		}
	}
}
