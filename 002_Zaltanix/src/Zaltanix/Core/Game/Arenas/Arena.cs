/*
 * Read-only wrapper around an arena's static template. Each property reads the template when
 * accessed, so a null template fails only when read.
 */
namespace Zaltanix.Core.Game.Arenas
{
    public class Arena
    {
        public Arena(ArenaStaticModel template)
        {
            Template = template;
        }

        public ArenaStaticModel Template { get; private set; }

        public string Id
        {
            get { return Template.id; }
        }

        public int MinElo
        {
            get { return Template.min_elo; }
        }

        public int MaxElo
        {
            get { return Template.max_elo; }
        }
    }
}
