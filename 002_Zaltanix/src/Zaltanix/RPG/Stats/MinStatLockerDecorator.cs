/*
 * Wraps another stat and keeps added modifiers from pushing its current value below a minimum
 * given at construction. AddModifier tests each additive or multiplicative modifier against the
 * wrapped stat's current value. If the result would drop under the minimum, it adds an additive
 * substitute that brings the value down to that minimum instead, recording it under the caller's
 * modifier for DeleteModifier. There is no upper limit, and all reads and observables forward to
 * the wrapped stat.
 */
namespace Zaltanix.RPG.Stats
{
    using System;
    using System.Collections.Generic;

    using Zaltanix.Core.Game.Utils.ExtensionMethods;

    using UniRx;

    public class MinStatLockerDecorator : IStat
    {
        private IStat statBase;
        /// <summary>
        /// Lower limit, fixed at construction; any float is accepted, including negatives.
        /// </summary>
        private float minValue;
        /// <summary>
        /// Absolute value of minValue.
        /// </summary>
        private float absMinValue;

        /// <summary>
        /// Maps each caller's modifier to its substitutes; unchanged modifiers are not recorded, so
        /// DeleteModifier passes them to the wrapped stat.
        /// </summary>
        private Dictionary<StatModifier, List<StatModifier>> modifiers = new Dictionary<StatModifier, List<StatModifier>>();

        public MinStatLockerDecorator(IStat statToDecorate, float minValue)
        {
            this.statBase = statToDecorate;
            this.minValue = minValue;
            this.absMinValue = Math.Abs(minValue);
        }

        #region IStat

        public StatType Type => statBase.Type;

        public void AddModifier(StatModifier modifier)
        {
            if (modifier.IsNull()) statBase.AddModifier(modifier);
            else
            {
                StatModifier localModifierWithOldLimits = modifier;
                // The substitute below subtracts current minus minValue. Example: minValue -10
                // and current 20 give -30, landing on -10; with minValue 0 it lands on 0.
                float currentVal = this.statBase.GetCurrentValue() - minValue;

                if (modifier is AddStatModifier)
                {
                    // Example with minValue 0: current 20 and -35 would give -15, so the
                    // substitute adds -20 instead. A modifier ending exactly on the minimum is not
                    // replaced.
                    if (this.statBase.GetCurrentValue() + modifier.GetValue() < minValue)
                    {
                        localModifierWithOldLimits = new AddStatModifier(modifier.type, modifier.ID, -currentVal, modifier.IsPermanent, EStatValueType.Modified);

                        if (modifiers.ContainsKey(modifier)) modifiers[modifier].Add(localModifierWithOldLimits);
                        else modifiers.Add(modifier, new List<StatModifier>() { localModifierWithOldLimits } );                        
                    }
                }
                else if (modifier is MultiplyStatModifier)
                {
                    // With current 20 and factor -2 this gives -20; below a minimum of 0, an
                    // additive -20 replaces the multiplier.
                    float rawFormulaResult = this.statBase.GetCurrentValue() + this.statBase.GetCurrentValue() * modifier.GetValue();

                    if (rawFormulaResult < minValue)
                    {                       
                        localModifierWithOldLimits = new AddStatModifier(modifier.type, modifier.ID, -currentVal, modifier.IsPermanent, EStatValueType.Modified);

                        if (modifiers.ContainsKey(modifier)) modifiers[modifier].Add(localModifierWithOldLimits);
                        else modifiers.Add(modifier, new List<StatModifier>() { localModifierWithOldLimits } );                       
                    }
                }

                // Either the caller's modifier or its substitute reaches the wrapped stat, never
                // both.
                this.statBase.AddModifier(localModifierWithOldLimits);
            }
        }

        public void ClearModifiers()
        {
            this.statBase.ClearModifiers();
        }

        /// <summary>
        /// Removes the substitutes recorded for the modifier, or the modifier itself if it was
        /// added unchanged.
        /// </summary>
        public void DeleteModifier(StatModifier modifier)
        {
            List<StatModifier> localModifiers;

            if (modifiers.TryGetValue(modifier, out localModifiers))
            {
                for (int i = 0; i < localModifiers.Count; i++) statBase.DeleteModifier(localModifiers[i]);

                this.modifiers.Remove(modifier);
            }
            else statBase.DeleteModifier(modifier);
        }

        public float GetValue(EStatValueType valueType)
        {
            return statBase.GetValue(valueType);
        }

        public float GetBaseValue()
        {
            return this.statBase.GetBaseValue();
        }

        public float GetCurrentValue()
        {
            return this.statBase.GetCurrentValue();
        }

        public IObservable<float> OnValueDecreased()
        {
            return this.statBase.OnValueDecreased();
        }

        public IObservable<float> SubscribeOnValueChange()
        {
            return this.statBase.SubscribeOnValueChange();
        }

        public IObservable<float> Where(Func<float, bool> predicate)
        {
            return this.statBase.Where(predicate);
        }

        #endregion IStat
    }
}
