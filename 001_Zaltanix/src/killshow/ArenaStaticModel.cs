namespace zaltanix.killshow
{
    /// <summary>
    /// KillShow's arena: the framework's elo range, with the arena's icon, the variant of the
    /// gacha views its boxes show, the arsenal cards and characters it unlocks, and what its
    /// season reward chest holds (gold, gems, tokens, and the epic and rare tokens it
    /// guarantees).
    /// </summary>
    public class ArenaStaticModel : Zaltanix.Core.Game.Arenas.ArenaStaticModel
    {
        public string icon;
        public int variant;
        public string[] arsenal;
        public string[] characters;
        public int gold;
        public int gems;
        public int tokens;
        public int epic_tokens;
        public int rare_tokens;
    }
}
