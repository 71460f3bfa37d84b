/*
 * Adds a rounded percentage of the lower-level value to the target value type, storing the amount
 * so that removal subtracts exactly what was added.
 */
namespace Zaltanix.RPG.Stats
{
    using System;

    using UnityEngine;

    public class RoundedPercentageStatModifier : StatModifier
    {
        private float percentageValue;

        private float appliedValue;

        internal RoundedPercentageStatModifier(StatType type, string id, float value, bool permanent = false, EStatValueType valueType = EStatValueType.Modified) : base(type, id, value, permanent, valueType)
        {
            this.percentageValue = value / 100;
        }

        private EStatValueType previousValueType => (EStatValueType)Mathf.Max((int)valueType - 1, 0);

        public override void ApplyTo(Stat stat)
        {
            // Math.Round uses banker's rounding by default: 10% of 25 is 2.5 and becomes 2, while
            // 10% of 35 is 3.5 and becomes 4.
            this.appliedValue = (float)Math.Round(stat.GetValue(this.previousValueType) * this.percentageValue);
            stat.InternalSetValue(this.valueType, stat.GetValue(this.valueType) + this.appliedValue);
        }

        public override void UnApplyFrom(Stat stat)
        {
            stat.InternalSetValue(this.valueType, stat.GetValue(this.valueType) - this.appliedValue);
        }
    }
}
