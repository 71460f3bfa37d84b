/*
 * Builds a season in two steps: AssociateWith binds the static data that the properties read, and
 * SetRewards fills the rewards that it enumerates. Missing rankings or reward ids read as empty,
 * but GetRankingName indexes the array directly.
 */
using System.Collections;
using System.Collections.Generic;

namespace Zaltanix.Core.Game.Base.Model.Seasons
{
    public class Season : ISeason
    {
        private readonly List<ISeasonReward> _rewards = new List<ISeasonReward>();

        public SeasonStaticModel Data { get; private set; }

        public string Id => Data.id;
        public ESeasonPeriod Period => Data.period;
        public int PreSeasonDuration => Data.pre_season_duration;
        public int RankingsCount => Data.rankings == null ? 0 : Data.rankings.Length;
        public string[] RewardIds => Data.rewards ?? new string[0];

        public string GetRankingName(int index)
        {
            return Data.rankings[index];
        }

        public virtual void AssociateWith(SeasonStaticModel data)
        {
            Data = data;
        }

        public void SetRewards(IEnumerable<ISeasonReward> rewards)
        {
            // Clearing first makes a repeated call replace the rewards instead of appending to
            // them. The given sequence is read once, in its order.
            _rewards.Clear();
            _rewards.AddRange(rewards);
        }

        public IEnumerator<ISeasonReward> GetEnumerator()
        {
            return _rewards.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
