namespace Zaltanix.Core.Game.Base.Model.Seasons
{
    /// <summary>
    /// A season reward and who earns it: an elo range (min included, max excluded), a top
    /// position, or a top percentage of the ranking.
    /// </summary>
    public class SeasonRewardStaticModel
    {
        public string id;
        public int min_elo;
        public int max_elo;
        public int position;
        public float percentage;
        public string[] reward_resource;
        public int[] reward_amount;
    }
}
