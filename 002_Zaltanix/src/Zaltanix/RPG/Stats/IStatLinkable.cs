namespace Zaltanix.RPG.Stats
{
    using Zaltanix.RPG.Stats.Linking;

    /// <summary>
    /// A stat whose value can follow other stats through linkers.
    /// </summary>
    public interface IStatLinkable
    {
        void AddLinker(StatLinker linker);
        void RemoveLinker(StatLinker linker);
        void ClearLinkers();
    }
}
