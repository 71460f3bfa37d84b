namespace Zaltanix.Core.Game.Base.Model.Statistics
{
    /// <summary>
    /// One statistic of the player, a count or a text.
    /// </summary>
    public class StatisticsDynamicModel
    {
        public string id;
        public int int_value;
        public string string_value;
    }
}
