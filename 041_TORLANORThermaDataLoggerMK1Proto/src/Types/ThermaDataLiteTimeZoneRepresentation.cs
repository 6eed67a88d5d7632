using System;

namespace TORLANOR.ThermaDataLoggerMK1.Protocol.Types
{
    public static class ThermaDataLiteTimeZoneRepresentation
    {
        /// <summary>
        /// Convert a byte value to a standard representation of a timezone offset incremented
        /// in 15 minute increments where 0x34 = no offset 
        /// </summary>
        public static TimeSpan FromByte(byte source)
        {
            // Each step is 15 minutes and 52 (0x34) steps equal 13 hours, so 0x34 is UTC, 0x00 is
            // -13:00 and 0x38 is +01:00.
            return TimeSpan.FromMinutes(source * 15) - TimeSpan.FromHours(13);
        }

        /// <summary>
        /// Convert an offset into the byte representation used within the instrument.  This is a value incremented
        /// in 15 minute incremenets where 0x34 = no offset         
        /// </summary>
        public static byte FromTimeSpan(TimeSpan a)
        {
            // Partial steps truncate toward zero, so +00:20 becomes 53, which is +00:15.
            return (byte)((int)(a.TotalMinutes / 15) + 52);
        }
    }
}
