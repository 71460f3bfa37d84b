namespace Zaltanix.RPG.Stats
{
    /// <summary>
    /// The layers of a stat, each built on the one before it. Percentage, PERCENTAGE and And are
    /// the names the battle's buffs give the Modified layer, where temporary modifiers go: a
    /// multiplier there adds its share of the Equipped value.
    /// </summary>
    public enum EStatValueType
    {
        Character,
        Equipped,
        Modified,
        Percentage = Modified,
        PERCENTAGE = Modified,
        And = Modified
    }
}
