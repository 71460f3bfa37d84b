namespace Zaltanix.RPG.Stats.Linking
{
    public class RatioBasedLinker : StatLinker
    {
        private float ratio;

        public RatioBasedLinker(IStat stat, float ratio, EStatValueType valueType = EStatValueType.Modified) : base(stat, valueType)
        {
            this.ratio = ratio;
        }

        /// <summary>
        /// Truncated toward zero: linked value 15 with ratio 0.3 gives 4.5, which becomes 4. It is
        /// read on every call, so removal uses the linked stat's value at that time.
        /// </summary>
        private int Value => (int)(this.Stat.GetValue(this.valueType) * this.ratio);

        public override void ApplyTo(Stat statToApply)
        {
            statToApply.InternalSetValue(this.valueType, statToApply.GetValue(this.valueType) + Value);
        }

        public override void UnApplyFrom(Stat statToApply)
        {
            statToApply.InternalSetValue(this.valueType, statToApply.GetValue(this.valueType) - Value);
        }
    }
}
