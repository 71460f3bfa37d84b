/*
 * Zenject factory whose Create returns the container's binding for sales.
 */
using Zenject;

namespace Zaltanix.Core.Game.Base.Model.Sales
{
    public class SaleFactory : Factory<ISale>
    {
    }
}
