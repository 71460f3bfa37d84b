/*
 * Wraps another stat and keeps added modifiers from pushing its current value above the base value
 * or below zero. AddModifier checks each additive or multiplicative modifier against the wrapped
 * stat's current and base values. When the result would leave that range, it adds an additive
 * substitute sized to reach the limit instead. The caller's modifier is mapped to its substitutes
 * so DeleteModifier can remove them in its place. All reads and observables forward unchanged.
 */
namespace Zaltanix.RPG.Stats
{
    using System;
    using System.Collections.Generic;

    using Zaltanix.Core.Game.Utils.ExtensionMethods;

    using UniRx;

    public class MaxAndMinStatLockerDecorator : IStat
    {
        private IStat statBase;

        /// <summary>
        /// Keyed by the caller's modifier; each value lists the substitutes added for it, one per
        /// clamped AddModifier call, so clamping the same modifier twice appends a second entry.
        /// </summary>
        private Dictionary<StatModifier, List<StatModifier>> modifiers = new Dictionary<StatModifier, List<StatModifier>>();

        public MaxAndMinStatLockerDecorator(IStat statToDecorate)
        {
            this.statBase = statToDecorate;
        }

        #region IStat

        public StatType Type => statBase.Type;     
       
        public void AddModifier(StatModifier modifier)
        {
            // Modifiers for which IsNull() holds skip all clamping and are handed straight to the
            // wrapped stat.
            if (modifier.IsNull())   this.statBase.AddModifier(modifier);
            else
            {
                StatModifier localModifierWithOldLimits = modifier;

                if (modifier is AddStatModifier)
                {
                    // The base value acts as the ceiling. Example: base 100, current 90, +25 would
                    // give 115, so the substitute adds 10 instead.
                    if (this.statBase.GetCurrentValue() + modifier.GetValue() > this.statBase.GetBaseValue())
                    {                      
                        localModifierWithOldLimits = new AddStatModifier(modifier.type, modifier.ID, this.statBase.GetBaseValue() - this.statBase.GetCurrentValue(), modifier.IsPermanent, EStatValueType.Modified);

                        if (modifiers.ContainsKey(modifier)) modifiers[modifier].Add(localModifierWithOldLimits);
                        else modifiers.Add(modifier, new List<StatModifier>() { localModifierWithOldLimits } );                        
                    }

                    else if (this.statBase.GetCurrentValue() + modifier.GetValue() < 0)
                    {
                        // The floor is zero: current 30 with -50 would give -20, so the substitute
                        // adds -30.
                        localModifierWithOldLimits = new AddStatModifier(modifier.type, modifier.ID, (-this.statBase.GetCurrentValue()), modifier.IsPermanent, EStatValueType.Modified);

                        if (modifiers.ContainsKey(modifier)) modifiers[modifier].Add(localModifierWithOldLimits);
                        else modifiers.Add(modifier, new List<StatModifier>() { localModifierWithOldLimits });                       
                    }
                }
                else if (modifier is MultiplyStatModifier)
                {
                    // Estimates the multiplied result as current plus current times the factor.
                    // With current 80 and factor 0.5 this gives 120, which against base 100 yields
                    // an additive substitute of +20; the substitute is additive, not
                    // multiplicative.
                    float rawFormulaResult = this.statBase.GetCurrentValue() + this.statBase.GetCurrentValue() * modifier.GetValue();

                    if (rawFormulaResult > this.statBase.GetBaseValue())
                    {                      
                        localModifierWithOldLimits = new AddStatModifier(modifier.type, modifier.ID, this.statBase.GetBaseValue() - this.statBase.GetCurrentValue(), modifier.IsPermanent, EStatValueType.Modified);

                        if (modifiers.ContainsKey(modifier)) modifiers[modifier].Add(localModifierWithOldLimits);
                        else modifiers.Add(modifier, new List<StatModifier>() { localModifierWithOldLimits });                        
                    }

                    else if (rawFormulaResult < 0)
                    {
                        // A factor below -1 turns the result negative (current 40, factor -1.5
                        // gives -20), so the substitute lowers the stat by exactly its current
                        // value.
                        localModifierWithOldLimits = new AddStatModifier(modifier.type, modifier.ID, (-this.statBase.GetCurrentValue()), modifier.IsPermanent, EStatValueType.Modified);

                        if (modifiers.ContainsKey(modifier)) modifiers[modifier].Add(localModifierWithOldLimits);
                        else modifiers.Add(modifier, new List<StatModifier>() { localModifierWithOldLimits });                        
                    }
                }

                // In-range modifiers are added unchanged and are absent from the map, so
                // DeleteModifier passes them to the wrapped stat.
                this.statBase.AddModifier(localModifierWithOldLimits);            
            }
        }

        public void ClearModifiers()
        {
            this.statBase.ClearModifiers();
        }

        /// <summary>
        /// Removes what AddModifier actually added: every recorded substitute for this modifier,
        /// then the map entry. Modifiers that were never clamped are passed through unchanged.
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
        /// This getter and the members below forward to the wrapped stat. Limits are read from it
        /// at each AddModifier call, so a later change of base value does not resize substitutes
        /// already added.
        /// </summary>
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

        public float GetValue(EStatValueType valueType)
        {
            return statBase.GetValue(valueType);
        }
        #endregion IStat
    }
}
