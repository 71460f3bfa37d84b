/*
 * Wraps another stat and keeps added modifiers from raising its current value above the base
 * value; unlike the two-sided variant there is no lower bound. When an additive or multiplicative
 * modifier would overshoot, AddModifier adds an additive substitute of base minus current instead.
 * It records that substitute under the caller's modifier, which DeleteModifier later uses to
 * remove it. All reads and observables forward to the wrapped stat.
 */
namespace Zaltanix.RPG.Stats
{
    using System;
    using System.Collections.Generic;

    using Zaltanix.Core.Game.Utils.ExtensionMethods;

    using UniRx;

    public class MaxStatLockerDecorator : IStat
    {
        private IStat statBase;

        /// <summary>
        /// Maps each caller's modifier to its clamped substitutes; unchanged modifiers are not
        /// recorded, so DeleteModifier passes them to the wrapped stat.
        /// </summary>
        private Dictionary<StatModifier, List<StatModifier>> modifiers = new Dictionary<StatModifier, List<StatModifier>>();

        public MaxStatLockerDecorator(IStat statToDecorate)
        {
            this.statBase = statToDecorate;
        }

        #region IStat

        public StatType Type => statBase.Type;


        public void AddModifier(StatModifier modifier)
        {
            // Modifiers for which IsNull() holds skip the limit check and go straight to the
            // wrapped stat.
            if (modifier.IsNull()) statBase.AddModifier(modifier);
            else
            {
                StatModifier localModifierWithOldLimits = modifier;

                if (modifier is AddStatModifier)
                {
                    // Only the upper limit is checked, so a negative amount passes unchanged even
                    // if it goes below zero. Example: base 50, current 45, +10 would give 55, so
                    // +5 is added instead.
                    if (this.statBase.GetCurrentValue() + modifier.GetValue() > this.statBase.GetBaseValue())
                    {
                        localModifierWithOldLimits = new AddStatModifier(modifier.type, modifier.ID, this.statBase.GetBaseValue() - this.statBase.GetCurrentValue(), modifier.IsPermanent, EStatValueType.Modified);

                        if (modifiers.ContainsKey(modifier)) modifiers[modifier].Add(localModifierWithOldLimits);
                        else modifiers.Add(modifier, new List<StatModifier>() { localModifierWithOldLimits });                        
                    }
                }
                else if (modifier is MultiplyStatModifier)
                {
                    // Current 40 and factor 0.5 give 60, over base 50, so a +10 additive
                    // substitute is added in place of the multiplier.
                    float rawFormulaResult = this.statBase.GetCurrentValue() + this.statBase.GetCurrentValue() * modifier.GetValue();

                    if (rawFormulaResult > this.statBase.GetBaseValue())
                    {                      
                        localModifierWithOldLimits = new AddStatModifier(modifier.type, modifier.ID, this.statBase.GetBaseValue() - this.statBase.GetCurrentValue(), modifier.IsPermanent, EStatValueType.Modified);

                        if (modifiers.ContainsKey(modifier)) modifiers[modifier].Add(localModifierWithOldLimits);
                        else modifiers.Add(modifier, new List<StatModifier>() { localModifierWithOldLimits } );                        
                    }
                }

                // Adds either the caller's modifier or its substitute, never both.
                this.statBase.AddModifier(localModifierWithOldLimits);
            }
        }

        public void ClearModifiers()
        {
            this.statBase.ClearModifiers();
        }

        /// <summary>
        /// Deleting a recorded modifier removes all substitutes added for it across repeated adds
        /// and drops the entry.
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

        /// <summary>
        /// Reads use the wrapped stat's values directly; the limit is enforced only when modifiers
        /// are added.
        /// </summary>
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
