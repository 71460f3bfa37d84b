/*
 * Multiplies the value one level below the target value type by a factor and adds the product to
 * the target level. Removal subtracts the product recomputed at that moment. Example: lower level
 * 50 and factor 0.2 add 10.
 */
namespace Zaltanix.RPG.Stats
{
    using UnityEngine;

    public class MultiplyStatModifier : StatModifier
    {
        internal MultiplyStatModifier(StatType type, string id, float value, bool permanent = false, EStatValueType valueType = EStatValueType.Modified) : base(type, id, value, permanent, valueType)
        {
        }

        /// <summary>
        /// Steps one level down the enum, floored at 0, so the lowest level multiplies itself.
        /// </summary>
        private EStatValueType previousValueType => (EStatValueType)Mathf.Max((int)valueType - 1, 0);

        private float GetDeltaValue(Stat stat)
        {
            return stat.GetValue(this.previousValueType) * this.value;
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
