/*
 * Maps a one-byte time zone code to a TimeSpan offset and back, where 52 means zero and each step
 * is a quarter hour.
 */
using System;

namespace TORLANOR.ThermaDataStudio.FourInputLogger
{
    internal static class TimeZoneOffsetHelper
    {
        internal static TimeSpan FromByte(byte value)
        {
            double hours = value - 52;
            hours /= 4.0;
            return TimeSpan.FromHours(hours);
        }

        internal static byte FromTimeSpan(TimeSpan source)
        {
            var value = source.TotalHours;
            value *= 4.0;
            value += 52.0;
            // Rounds to the nearest quarter-hour step, so +5:30 gives 5.5 × 4 + 52 = 74.
            return (byte) Math.Round(value);
        }
    }
}
