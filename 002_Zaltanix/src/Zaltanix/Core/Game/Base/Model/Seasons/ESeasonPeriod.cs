/*
 * How often a season restarts: every day, every week or every month.
 */
namespace Zaltanix.Core.Game.Base.Model.Seasons
{
    public enum ESeasonPeriod
    {
        DAILY,
        WEEKLY,
        MONTHLY
    }
}
