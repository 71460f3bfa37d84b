using System;

namespace Zaltanix.Core.Game.Utils.ExtensionMethods
{
    /// <summary>
    /// Numbers held as floats as the screens show them: seconds as times (whole seconds),
    /// quantities with a dot between thousands.
    /// </summary>
    public static class FloatExtensions
    {
        public static string ToDotSeparated(this float value, string format = "N0")
        {
            return value.ToString(format, IntExtensions.DotSeparated);
        }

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
