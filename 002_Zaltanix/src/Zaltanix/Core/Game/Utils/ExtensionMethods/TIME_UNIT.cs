namespace Zaltanix.Core.Game.Utils.ExtensionMethods
{
    /// <summary>
    /// The units a time is written in, smallest first; each unit goes by the several names the
    /// screens use for it.
    /// </summary>
    public enum TIME_UNIT
    {
        SECOND = 0,
        SECONDS = SECOND,
        SEC = SECOND,
        S = SECOND,
        Seconds = SECOND,
        MINUTE = 1,
        Minutes = MINUTE,
        HOUR = 2,
        HOURS = HOUR,
        H = HOUR,
        DAY = 3
    }
}
