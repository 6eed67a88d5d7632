/*
 * Reads and writes the packed date formats used in packets: a 16-bit date, a 32-bit date and time
 * through DateTime_PackedForSavedReading, and a four-byte version. Writers copy the packed value
 * with BitConverter in host byte order, and readers decode it the same way. When the bytes hold no
 * valid date, readers return null or DateTime.MinValue instead of throwing.
 */
using TORLANOR.WifiLogger.Types;
using System;
using System.Text;

namespace TORLANOR.WifiLogger.Types
{
    public static class PacketCommonExtensions
    {
        public static void SetDateTimeToArray(this byte[] rv, int p, DateTime? nullable)
        {
            if (nullable == null)
            {
                // Four 0xFF bytes mark a missing time, which GetDateTimeFromArray reads back as
                // null.
                rv[p] = (byte)0xff;
                rv[p + 1] = (byte)0xff;
                rv[p + 2] = (byte)0xff;
                rv[p + 3] = (byte)0xff;
            }
            else
            {
                rv.SetDateTimeToArray(p, nullable.Value);
            }
        }

        public static void SetDateToArray(this byte[] rv, int p1, DateTime rtc)
        {
            int day = rtc.Day & 0x1f;
            int month = (rtc.Month << 5) & 0x1e0;
            // Only six year bits are kept, so years outside 2015–2078 wrap; 1 January 2016 packs
            // as 0x0221.
            int year = ((rtc.Year - 2015) << 9) & 0x7e00;

            UInt16 val = (UInt16)(day | month | year);

            Array.Copy(BitConverter.GetBytes(val), 0, rv, p1, 2);

        }

        public static void SetDateTimeToArray(this byte[] rv, int p1, DateTime rtc)
        {
            // A new struct starts at zero, which the OR-only setters need to give correct fields.
            DateTime_PackedForSavedReading dp = new DateTime_PackedForSavedReading();

            dp.day = (UInt32)rtc.Day;
            dp.month = (UInt32)rtc.Month;
            dp.year = (UInt32)rtc.Year;


            dp.hours = (UInt32)rtc.Hour;
            dp.minutes = (UInt32)rtc.Minute;
            dp.seconds = (UInt32)rtc.Second;


            Array.Copy(BitConverter.GetBytes(dp.bitvector1), 0, rv, p1, 4);
        }

        public static System.Version GetVersionFromArray(this byte[] rv, int offset)
        {
            // Each byte becomes one Version part, so 01 02 03 04 gives 1.2.3.4.
            return new Version(rv[offset],rv[offset+1],rv[offset+2],rv[offset+3]);
        }
        public static DateTime? GetDateTimeFromArray(this byte[] rv, int offset )
        {
            // All-0xFF, all-0xDE and all-zero bytes each count as no time.
            if (rv[offset + 3] == 0xff && rv[offset + 2] == 0xff && rv[offset + 1] == 0xff && rv[offset] == 0xff)
            {

                return null;
            }
            else if (rv[offset + 3] == 0xde && rv[offset + 2] == 0xde && rv[offset + 1] == 0xde && rv[offset] == 0xde)
            {
                return null;
            }
            else if (rv[offset + 3] == 0x00 && rv[offset + 2] == 0x00 && rv[offset + 1] == 0x00 && rv[offset] == 0x00)
            {
                return null;
            }
            else
            {

                DateTime_PackedForSavedReading dunpack = new DateTime_PackedForSavedReading();
                dunpack.bitvector1 = BitConverter.ToUInt32(rv, offset);

                try
                {
                    // An impossible field such as month 0 or day 31 in April makes DateTime throw,
                    // and that is returned as null.
                    return new DateTime((int)dunpack.year, (int)dunpack.month, (int)dunpack.day, (int)dunpack.hours, (int)dunpack.minutes, (int)dunpack.seconds);
                }
                catch
                {
                    return null;
                }
            }


            
        }

        public static DateTime GetDateFromArray(this byte[] rv, int offset)
        {
            // Two zero bytes are the empty date; anything that fails to form a real date also
            // yields DateTime.MinValue.
            if (rv[offset] == 0x00 && rv[offset + 1] == 0x00)
                return DateTime.MinValue;

            try
            {

                UInt16 vitem161 = BitConverter.ToUInt16(rv, offset);
                int day = (int)(vitem161 & (UInt16)0x1F);
                int month = (int)(vitem161 & (UInt16)0x1E0) >> 5;
                DateTime unpack = new DateTime(2015 + ((int)(vitem161 & (UInt16)0x7E00) >> 9), month, day, 0, 0, 0);
                return unpack;
            }
            catch
            {
                return DateTime.MinValue;
            }
        }

    }
}
