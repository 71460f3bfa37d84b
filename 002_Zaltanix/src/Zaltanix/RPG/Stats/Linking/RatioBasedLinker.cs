namespace Zaltanix.RPG.Stats.Linking
{
    public class RatioBasedLinker : StatLinker
    {
        private float ratio;
        private int appliedValue;

        public RatioBasedLinker(IStat stat, float ratio, EStatValueType valueType = EStatValueType.Modified) : base(stat, valueType)
        {
            this.ratio = ratio;
        }

        /// <summary>
        /// Truncated toward zero: linked value 15 with ratio 0.3 gives 4.5, which becomes 4. It is
        /// read on every call; removal subtracts the amount that was added when applied.
        /// </summary>
        private int Value => (int)(this.Stat.GetValue(this.valueType) * this.ratio);

        public override void ApplyTo(Stat statToApply)
        {
            this.appliedValue = Value;
            statToApply.InternalSetValue(this.valueType, statToApply.GetValue(this.valueType) + this.appliedValue);
        }

        public override void UnApplyFrom(Stat statToApply)
        {
            statToApply.InternalSetValue(this.valueType, statToApply.GetValue(this.valueType) - this.appliedValue);
        }
    }
}
