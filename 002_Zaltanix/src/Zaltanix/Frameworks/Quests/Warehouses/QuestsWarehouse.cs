/*
 * Stores quests by DataWarehouse's rules alone, overriding none of them.
 */
using Zaltanix.Core.Game.Base.Model.Quests;
using zaltanix.corebase;

namespace Zaltanix.Frameworks.Quests.Warehouses
{
    public class QuestsWarehouse : DataWarehouse<Quest>
    {
    }
}
