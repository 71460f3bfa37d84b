/*
 * Shifts the stat's value at the chosen value type by a fixed amount on apply, and by the same
 * amount back on removal.
 */
namespace Zaltanix.RPG.Stats
{
    public class AddStatModifier : StatModifier
    {
        internal AddStatModifier(StatType type, string id, float value, bool permanent = false, EStatValueType valueType = EStatValueType.Modified) : base(type, id, value, permanent, valueType)
        {
        }

        public override void ApplyTo(Stat stat)
        {
            stat.InternalSetValue(this.valueType, stat.GetValue(this.valueType) + this.value);
        }

        public override void UnApplyFrom(Stat stat)
        {
            stat.InternalSetValue(this.valueType, stat.GetValue(this.valueType) - this.value);
        }
    }
}
