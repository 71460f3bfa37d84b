/*
 * Zenject factory whose Create returns the container's binding for seasons.
 */
using Zenject;

namespace Zaltanix.Core.Game.Base.Model.Seasons
{
    public class SeasonFactory : Factory<ISeason>
    {
    }
}
