/*
 * Zenject factory whose Create returns the container's binding for incremental sales.
 */
using Zenject;

namespace Zaltanix.Core.Game.Base.Model.IncrementalSales
{
    public class IncrementalSaleFactory : Factory<IIncrementalSale>
    {
    }
}
