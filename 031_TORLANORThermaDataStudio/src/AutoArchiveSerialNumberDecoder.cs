using System;
using System.Collections.Specialized;
using System.Text;

namespace TORLANOR.ThermaDataStudio
{
    public static class AutoArchiveSerialNumberDecoder
    {
        /// <summary>
        /// Each section starts right after the previous one, so year, week, serial and sensor take
        /// consecutive bit ranges from the low end of the integer.
        /// </summary>
        public static BitVector32.Section snSectionYear = BitVector32.CreateSection(99);
        public static BitVector32.Section snSectionWeek = BitVector32.CreateSection(52, snSectionYear);
        public static BitVector32.Section snSectionSerial = BitVector32.CreateSection(9999, snSectionWeek);
        public static BitVector32.Section snSectionSensor = BitVector32.CreateSection(4, snSectionSerial);
        public static byte[] storage = new byte[4];

        public static string Decode(int data)
        {
            var dataValue = new BitVector32(data);
            //Extract the values
            int year = dataValue[snSectionYear];
            int wk = dataValue[snSectionWeek];
            int serial = dataValue[snSectionSerial];

            // A year field that would pass 2099, the last year two BCD digits hold, is shifted
            // down by 95 before the 2015 base is added.
            if (year > 84)
            {
                year -= 95;
            }

            // The order matters because each setter fills a fixed slot in the shared storage
            // array, which later calls to Decode overwrite.
            SetYear(year + 2015);
            SetWeekNumber(wk);
            SetSequence(serial);

            var returnValue = new StringBuilder();
            returnValue.Append("D");
            // Each of the four BCD bytes is printed as two hex digits, so the digits show as
            // decimal; for example, year 3 and week 7 give "1807".
            for (int i = 0; i < 4; i++)
            {
                returnValue.Append(storage[i].ToString("X2"));
            }
            // A sensor field of 2 gives the ":2" suffix, and every other value, including 0, gives
            // ":1".
            if (dataValue[snSectionSensor] == 2)
            {
                returnValue.Append(":2");
            }
            else
            {
                returnValue.Append(":1");
            }

            return returnValue.ToString();
        }

        /// <summary>
        /// For example, 47 becomes 0x47; inputs above 99 do not fit in one BCD byte.
        /// </summary>
        private static byte IntToBCD(int value)
        {
            // Convert two int digits to single digit byte BCD format
            return (byte)(((value / 10) << 4) | (value % 10));
        }

        private static void SetYear(int value)
        {
            // Convert the year (2000->2099) into two byte BCD value
            storage[0] = IntToBCD(value - 2000);
        }

        private static void SetWeekNumber(int value)
        {
            // Week number always is two digits, pack into single byte BCD format
            storage[1] = IntToBCD(value);
        }

        /// <summary>
        /// For example, 1234 splits into 12 and 34, which are stored as 0x12 and 0x34.
        /// </summary>
        private static void SetSequence(int value)
        {
            // Factory sequence number is four digits, pack into two bytes BCD format
            int temp = value / 100;
            storage[2] = IntToBCD(temp);
            storage[3] = IntToBCD(value - (temp * 100));
        }
    }
}
