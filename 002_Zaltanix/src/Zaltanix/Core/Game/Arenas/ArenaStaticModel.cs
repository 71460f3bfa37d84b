namespace Zaltanix.Core.Game.Arenas
{
    /// <summary>
    /// An arena holds the players whose elo lies in [min_elo, max_elo).
    /// </summary>
    public class ArenaStaticModel
    {
        public string id;
        public int min_elo;
        public int max_elo;
    }
}
