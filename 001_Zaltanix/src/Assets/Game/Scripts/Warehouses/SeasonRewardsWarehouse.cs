/*
 * A warehouse of ISeasonReward records, adding no members to DataWarehouse.
 */
using Zaltanix.Core.Game.Base.Model.Seasons;
using zaltanix.corebase;

namespace Zaltanix.Assets.Game.Scripts.Warehouses
{
    public class SeasonRewardsWarehouse : DataWarehouse<ISeasonReward>
    {
    }
}
