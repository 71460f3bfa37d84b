namespace Zaltanix.RPG.Stats
{
    /// <summary>
    /// The layers of a stat, each built on the one before it.
    /// </summary>
    public enum EStatValueType
    {
        Character,
        Equipped,
        Modified
    }
}
