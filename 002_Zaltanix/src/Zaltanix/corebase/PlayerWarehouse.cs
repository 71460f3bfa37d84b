/*
 * Player specialisation of DataWarehouse, adding no members of its own.
 */
namespace zaltanix.corebase
{
    public class PlayerWarehouse : DataWarehouse<Player>
    {
    }
}
