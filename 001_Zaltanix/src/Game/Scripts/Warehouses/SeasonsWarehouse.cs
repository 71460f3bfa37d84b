using System.Collections.Generic;
using Zaltanix.Core.Game.Base.Model.Seasons;
using Zaltanix.Core.Game.Base.Warehouses;
using zaltanix.corebase;
using Zenject;

namespace Zaltanix.Game.Scripts.Warehouses
{
    /// <summary>
    /// Resolving a season gives it its rewards from the season rewards' warehouse, in the
    /// season's order; a reward not there is left out and the season counts as unresolved.
    /// </summary>
    public class SeasonsWarehouse : DataWarehouse<ISeason>
    {
        [Inject] private IWarehouse<ISeasonReward> _seasonRewardsWarehouse;

        protected override bool ResolveReferences(ISeason season)
        {
            var rewards = new List<ISeasonReward>();
            foreach (string rewardId in season.RewardIds)
            {
                ISeasonReward reward = _seasonRewardsWarehouse.Find(rewardId);
                if (reward != null)
                {
                    rewards.Add(reward);
                }
            }
            season.SetRewards(rewards);
            return rewards.Count == season.RewardIds.Length;
        }
    }
}
