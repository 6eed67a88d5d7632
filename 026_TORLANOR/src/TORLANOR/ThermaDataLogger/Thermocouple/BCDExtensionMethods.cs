/*
 * Converts bytes between plain binary and packed BCD, where each nibble holds one decimal digit.
 */
namespace TORLANOR.ThermaDataLogger.Thermocouple
{
    public static class BCDExtensionMethods
    {
        public static byte FromBCD(this byte value)
        {
            int Low = value & 0x0F;
            int High = (value & 0xF0) >> 4;

            // The high nibble holds the tens, so 0x42 gives 4*10+2 = 42.
            Low = Low + (High * 10);

            return (byte)Low;
        }

        public static byte ToBCD(this byte value)
        {
            int High = value / 10;
            int Low = value - (High * 10);

            // The tens go to the high nibble, so 42 becomes 0x42.
            byte btemp = (byte)(High << 4);
            btemp += (byte)Low;

            return btemp;
        }
    }
}
