/*
 * Season reward whose properties read the static data given to AssociateWith. Each property throws
 * until that call has been made with a model.
 */
namespace Zaltanix.Core.Game.Base.Model.Seasons
{
    public class SeasonReward : ISeasonReward
    {
        public SeasonRewardStaticModel Data { get; private set; }

        public string Id => Data.id;
        public int MinElo => Data.min_elo;
        public int MaxElo => Data.max_elo;
        public int Position => Data.position;
        public float Percentage => Data.percentage;

        public virtual void AssociateWith(SeasonRewardStaticModel data)
        {
            Data = data;
        }
    }
}
