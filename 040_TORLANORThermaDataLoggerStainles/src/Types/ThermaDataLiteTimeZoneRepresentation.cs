using System;

namespace TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types
{
    /// <summary>
    /// Class to hold helpers for serialising TimeZone infomration for the
    /// ThermaDataLite Unit
    /// </summary>
    public static class ThermaDataLiteTimeZoneRepresentation
    {
        /// <summary>
        /// Converts from the byte representation to TZ Offset
        /// </summary>
        /// <param name="source">Byte value from packet</param>
        /// <returns>TimeZone.</returns>
        public static TimeSpan FromByte(byte source)
        {
            // Each step is 15 minutes with zero at -13 h. Example: 52 gives 780 - 780 = UTC+0, and
            // 56 gives +1 h.
            return TimeSpan.FromMinutes(source * 15) - TimeSpan.FromHours(13);
        }

        /// <summary>
        /// Converts from a time span to TZ Offset
        /// </summary>
        /// <param name="a">Time Span in question</param>
        /// <returns>TimeZone.</returns>
        public static byte FromTimeSpan(TimeSpan a)
        {
            // This is the inverse of FromByte. The division truncates to whole 15-minute steps,
            // and offsets below -13 h wrap around when cast to byte.
            return (byte)(((int)(a.TotalMinutes / 15)) + 52);
        }
    }
}
