/*
 * A typed stat whose value can be read per layer, changed by modifiers and watched as float
 * streams.
 */
namespace Zaltanix.RPG.Stats
{
    using System;

    public interface IStat
    {
        StatType Type { get; }

        /// <summary>
        /// Percentage, PERCENTAGE and And all select the Modified layer.
        /// </summary>
        float GetValue(EStatValueType valueType);
        float GetBaseValue();
        float GetCurrentValue();

        void AddModifier(StatModifier modifier);
        void DeleteModifier(StatModifier modifier);
        void ClearModifiers();

        IObservable<float> OnValueDecreased();
        IObservable<float> SubscribeOnValueChange();
        IObservable<float> Where(Func<float, bool> predicate);
    }
}
