/*
 * Stat that holds nothing: its type is NONE, every value read returns 0, and adding, deleting or
 * clearing modifiers does nothing. Each observable is UniRx's Observable.Empty, which completes at
 * once without emitting, so subscribers never see a value change.
 */
namespace Zaltanix.RPG.Stats
{
    using System;

    using UniRx;

    public class NullStat : IStat
    {
        internal NullStat() { }

        public StatType Type => StatType.NONE;       

        public float GetValue(EStatValueType valueType) { return 0; }

        #region IStat

        public float GetBaseValue()
        {
            return 0;
        }

        public float GetCurrentValue()
        {
            return 0;
        }

        public void AddModifier(StatModifier modifier)
        {
           
        }

        public void DeleteModifier(StatModifier modifier)
        {
           
        }

        public void ClearModifiers()
        {
          
        }

        public IObservable<float> OnValueDecreased()
        {
            return Observable.Empty<float>();
        }

        public IObservable<float> SubscribeOnValueChange()
        {
            return Observable.Empty<float>();
        }

        public IObservable<float> Where(Func<float, bool> predicate)
        {
            return Observable.Empty<float>();
        }

        #endregion IStat
    }
}
