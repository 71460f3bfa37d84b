using System.Collections.Generic;

namespace Zaltanix.Core.Game.Base.Model.Seasons
{
    /// <summary>
    /// A season; enumerates its rewards in their order.
    /// </summary>
    public interface ISeason : IEnumerable<ISeasonReward>
    {
        string Id { get; }
        ESeasonPeriod Period { get; }
        /// <summary>
        /// Seconds.
        /// </summary>
        int PreSeasonDuration { get; }
        int RankingsCount { get; }
        string[] RewardIds { get; }
        string GetRankingName(int index);
        void AssociateWith(SeasonStaticModel data);
        void SetRewards(IEnumerable<ISeasonReward> rewards);
    }
}
