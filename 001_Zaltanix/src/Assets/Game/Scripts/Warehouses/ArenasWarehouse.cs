/*
 * A warehouse of Arena records, adding no members to DataWarehouse.
 */
using Zaltanix.Core.Game.Arenas;
using zaltanix.corebase;

namespace Zaltanix.Assets.Game.Scripts.Warehouses
{
    public class ArenasWarehouse : DataWarehouse<Arena>
    {
    }
}
