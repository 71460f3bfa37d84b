namespace Zaltanix.Core.Game.Base.Model.Seasons
{
    /// <summary>
    /// A season that restarts every period; its first pre_season_duration seconds are the
    /// pre-season. Its rewards are picked in their order from the rankings named.
    /// </summary>
    public class SeasonStaticModel
    {
        public string id;
        public ESeasonPeriod period;
        public int pre_season_duration;
        public string[] rankings;
        public string[] rewards;
    }
}
