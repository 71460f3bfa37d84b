/*
 * Adds a percentage of the value one level below the target value type to the target level, and
 * subtracts it on removal, recomputing the amount each time from the lower level.
 */
namespace Zaltanix.RPG.Stats
{
    using UnityEngine;

    public class PercentageStatModifier : StatModifier
    {
        private float percentageValue;

        internal PercentageStatModifier(StatType type, string id, float value, bool permanent = false, EStatValueType valueType = EStatValueType.Modified) : base(type, id, value, permanent, valueType)
        {
            // Converts percent to a fraction: 15 becomes 0.15, so a lower-level value of 200 adds
            // 30.
            this.percentageValue = value / 100;
        }

        private EStatValueType previousValueType => (EStatValueType)Mathf.Max((int)valueType - 1, 0);

        private float GetDeltaValue(Stat stat)
        {
            return stat.GetValue(this.previousValueType) * this.percentageValue;
        }

        public override void ApplyTo(Stat stat)
        {
            stat.InternalSetValue(this.valueType, stat.GetValue(this.valueType) + GetDeltaValue(stat));
        }

        public override void UnApplyFrom(Stat stat)
        {
            stat.InternalSetValue(this.valueType, stat.GetValue(this.valueType) - GetDeltaValue(stat));
        }
    }
}
