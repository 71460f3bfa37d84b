/*
 * Base for links that derive an amount from a source stat and add it to, or remove it from,
 * another stat at one value type.
 */
namespace Zaltanix.RPG.Stats.Linking
{
    public abstract class StatLinker
    {
        public StatLinker(IStat stat, EStatValueType valueType = EStatValueType.Modified)
        {
            Stat = stat;
            this.valueType = valueType;
        }

        public IStat Stat { get; private set; }
        public EStatValueType valueType { get; private set; }

        public abstract void ApplyTo(Stat statToApply);
        public abstract void UnApplyFrom(Stat statToApply);
    }
}
