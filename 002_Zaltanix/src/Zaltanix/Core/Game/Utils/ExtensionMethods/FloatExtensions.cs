using System;

namespace Zaltanix.Core.Game.Utils.ExtensionMethods
{
    /// <summary>
    /// Seconds held as a float, written as times (whole seconds).
    /// </summary>
    public static class FloatExtensions
    {
        public static string ToShortReadableTime(this float seconds, int maxUnits = -1, TIME_UNIT minUnit = TIME_UNIT.SECOND, TIME_UNIT maxUnit = TIME_UNIT.DAY)
        {
            return TimeSpan.FromSeconds(seconds).ToShortReadableTime(maxUnits, minUnit, maxUnit);
        }

        public static string ToCronometer(this float seconds, TIME_UNIT maxUnit = TIME_UNIT.MINUTE, TIME_UNIT minUnit = TIME_UNIT.SECOND)
        {
            return TimeSpan.FromSeconds(seconds).ToCronometer(maxUnit, minUnit);
        }
    }
}
