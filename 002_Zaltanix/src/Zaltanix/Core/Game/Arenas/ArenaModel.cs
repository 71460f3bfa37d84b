namespace Zaltanix.Core.Game.Arenas
{
    /// <summary>
    /// An arena of the game as the player's warehouse of arenas holds it.
    /// </summary>
    public class ArenaModel : Arena
    {
        public ArenaModel(ArenaStaticModel template) : base(template)
        {
        }
    }
}
