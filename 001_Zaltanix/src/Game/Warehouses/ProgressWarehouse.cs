using Zaltanix.Core.Game.Base.Model.Progress;
using zaltanix.corebase;

namespace Zaltanix.Game.Warehouses
{
    public class ProgressWarehouse : DataWarehouse<Progress>
    {
    }
}
