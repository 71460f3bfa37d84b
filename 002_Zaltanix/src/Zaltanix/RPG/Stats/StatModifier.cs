/*
 * Base for stat modifiers. Each holds its target stat type, id, amount, target level (Modified by
 * default) and whether it is permanent. Subclasses define ApplyTo and UnApplyFrom, which Stat
 * calls when a modifier is added, removed or replayed. NullModifier is a do-nothing instance that
 * the factory returns when parsing fails.
 */
namespace Zaltanix.RPG.Stats {

	public abstract class StatModifier {
		public static StatModifier NullModifier = new NullModifier();

		public StatType type { get; private set; }
		public string ID { get; private set; }
		public EStatValueType valueType { get; private set; }
		public bool IsPermanent { get; private set; }
		protected float value;

		/// <summary>
		/// The constructor is internal, so only subclasses in this assembly can be created.
		/// </summary>
		internal StatModifier(StatType type,string id,float value, bool permanent, EStatValueType valueType = EStatValueType.Modified) {
			this.type = type;
			this.value = value;
			ID = id;
			this.valueType = valueType;
			IsPermanent = permanent;
		}

		public float GetValue() {
			return value;
		}

		public abstract void ApplyTo (Stat stat);
		public abstract void UnApplyFrom (Stat stat);
	}

	internal class NullModifier : StatModifier {
		internal NullModifier() : base (StatType.NONE,"null modifier",0f,false) {
		}

		public override void ApplyTo(Stat stat) {
			// noop
		}

		public override void UnApplyFrom(Stat stat) {
			// noop
		}
	}
}
