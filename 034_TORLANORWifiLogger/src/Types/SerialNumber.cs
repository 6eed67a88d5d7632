/*
 * Holds a four-byte serial number: byte 0 is the year minus 2000 in BCD, byte 1 the week number in
 * BCD, and bytes 2–3 a sequence number 0–9999 as four BCD digits. It can be made from the current
 * date, copied from a packet array, or parsed from eight hex digits with an optional D prefix. It
 * is written back with ExportToArray or shown as the same eight hex digits. Equality compares the
 * four bytes, and the hash code is built from them, so equal numbers hash alike.
 */
using System;
using System.Text;

using System.Globalization;

namespace TORLANOR.WifiLogger.Types
{
    public class SerialNumber 
    {
        #region Fields
        /// <summary>
        /// Every constructor and setter writes into this array, which always holds exactly four
        /// bytes.
        /// </summary>
        private Byte[] storage = new byte[4];
        #endregion

        /// <summary>
        /// Will default to the current year and week.
        /// </summary>
        public SerialNumber()
        {
            DateTime now = DateTime.Now;
            // Weeks start on Monday and week 1 is the first with four days in the year.
            // Early-January days in the previous year's last week also take the previous year, so
            // 1 January 2021 gives week 53 and year byte 0x20.
            int week = CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(
                                     now, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
            storage[0] = IntToBCD(now.Year - 2000 - ((now.Month == 1 && week >= 52) ? 1 : 0));
            storage[1] = IntToBCD(week);
            storage[2] = 0;
            storage[3] = 0;
        }

        /// <summary>
        /// Note:  this does not do a range check on the array as it is assumed for performance reasons
        /// that the set is already known to be good
        /// </summary>
        /// <param name="source"></param>
        /// <param name="offset"></param>
        public SerialNumber(byte[] source, int offset)
        {
            storage[0] = source[offset];
            storage[1] = source[offset + 1];
            storage[2] = source[offset + 2];
            storage[3] = source[offset + 3];
        }

        /// <summary>
        /// Fills with an appropriate value.
        /// </summary>
        /// <param name="value"></param>
        public SerialNumber(string value)
        {
            // The length is tested before the D prefix is removed, and each pair that fails to
            // parse as hex leaves its byte at 0.
            if (value.Length >= 8)
            {
                
                if (value.StartsWith("D") || value.StartsWith("d"))
                {
                    value = value.Substring(1);
                }

                byte bvalue;
                // Digits are read as hex, so "D21530042" gives bytes 0x21, 0x53, 0x00, 0x42, which
                // read as year 2021, week 53 and sequence 42.
                if (Byte.TryParse(value.Substring(0, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out bvalue))
                {
                    storage[0] = bvalue;
                }
                if (Byte.TryParse(value.Substring(2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out bvalue))
                {
                    storage[1] = bvalue;
                }
                if (Byte.TryParse(value.Substring(4, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out bvalue))
                {
                    storage[2] = bvalue;
                }
                if (Byte.TryParse(value.Substring(6, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out bvalue))
                {
                    storage[3] = bvalue;
                }
            }
            else
            {
                throw new ArgumentOutOfRangeException("value");
            }
        }

        #region Export
        public void ExportToArray(byte[] destination, int offset)
        {
            destination[offset] = storage[0];
            destination[offset + 1] = storage[1];
            destination[offset + 2] = storage[2];
            destination[offset + 3] = storage[3];
        }
        #endregion

        #region Equals
        public override bool Equals(object obj)
        {
            // If parameter is null return false.
            SerialNumber p = obj as SerialNumber;

            // Return true if the fields match:
            return (p != null) && isEqualStorage(this, p);
        }
        #endregion
        
        #region EqualsOverride
        public override int GetHashCode()
        {
            // The same four bytes that decide equality form the hash, read as one Int32.
            return BitConverter.ToInt32(storage, 0);
        }
        #endregion

        #region Equals operator
        public static bool operator ==(SerialNumber a, SerialNumber b)
        {
            return isEqualStorage(a, b);
        }

        /// <summary>
        /// Two nulls are equal and one null is not, so == and != work with null on either side.
        /// </summary>
        private static bool isEqualStorage(SerialNumber a, SerialNumber b)
        {
            bool retVal = true;
            if (object.ReferenceEquals(a, null) && object.ReferenceEquals(b, null))
            {
                return true;
            }
            if (object.ReferenceEquals(a, null))
            {
                return false;
            }
            if (object.ReferenceEquals(b, null))
            {
                return false;
            }

            if (a.storage[0] != b.storage[0])
                retVal = false;
            if (a.storage[1] != b.storage[1])
                retVal = false;
            if (a.storage[2] != b.storage[2])
                retVal = false;
            if (a.storage[3] != b.storage[3])
                retVal = false;
            return retVal;
        }

        public static bool operator !=(SerialNumber a, SerialNumber b)
        {
            return !isEqualStorage(a, b);
        }
        #endregion

        #region Comparison
        /// <summary>
        /// Compares the four bytes in source from offset against this number and stops at the first
        /// difference.
        /// </summary>
        private bool MatchedPattern(byte[] source, int offset)
        {
            if (source[offset] != this.storage[0])
                return false;
            if (source[offset + 1] != this.storage[1])
                return false;
            if (source[offset + 2] != this.storage[2])
                return false;
            if (source[offset + 3] != this.storage[3])
                return false;
            return true;
        }
        #endregion



        #region Properties

        private static Int32 BCDtoInt(Byte value)
        {
            // Splits a BCD byte into tens and units, so 0x53 gives 5*10+3 = 53.
            return ((int)(value >> 4) * 10) + ((int)(value & 0x0f));
        }

        private static Byte IntToBCD(Int32 value)
        {
            // Fits only 0 to 99: 53 becomes (5 << 4) | 3 = 0x53.
            return (Byte)((value / 10) << 4 | (value % 10));
        }

        public Int32 Year
        {
            get
            {
                return BCDtoInt(storage[0]) + 2000;
            }
            set
            {
                // Only years 2000 to 2099 fit the single BCD byte.
                storage[0] = IntToBCD(value - 2000);
            }
        }

        public Int32 WeekNumber
        {
            get
            {
                return BCDtoInt(storage[1]);
            }
            set
            {
                storage[1] = IntToBCD(value);
            }
        }

        public override string ToString()
        {
            StringBuilder retVal = new StringBuilder();
            for (int i = 0; i < 4; i++)
            {
                // X2 gives two upper-case hex digits per byte, and the BCD layout makes them read
                // as decimal, for example 21530042.
                retVal.Append(storage[i].ToString("X2"));
            }
            return retVal.ToString();
        }

        /// <summary>
        /// Gives the same text as ToString.
        /// </summary>
        public string ToStringNoPrefix()
        {
            StringBuilder retVal = new StringBuilder();
            for (int i = 0; i < 4; i++)
            {
                retVal.Append(storage[i].ToString("X2"));
            }
            return retVal.ToString();
        }

        /// <summary>
        /// Used when the serial number is to be displayed on a display and we want to
        /// set indicate it's a serial number display
        /// </summary>
        /// <returns></returns>
        public string ToStringWithPrefix()
        {
            StringBuilder retVal = new StringBuilder();
            // The D prefix is what the string constructor strips, so this output parses back to
            // the same number.
            retVal.Append("D");
            for (int i = 0; i < 4; i++)
            {
                retVal.Append(storage[i].ToString("X2"));
            }
            return retVal.ToString();
        }

        public Int32 SequenceNumber
        {
            get
            {
                return BCDtoInt(storage[2]) * 100 + BCDtoInt(storage[3]);
            }
            set
            {
                // 1234 splits into 12 and 34, stored as 0x12 and 0x34; the getter rebuilds 12 *
                // 100 + 34.
                Int32 Ms = (value / 100);
                storage[2] = IntToBCD(Ms);
                Ms = value - (Ms * 100);
                storage[3] = IntToBCD(Ms);
            }
        }

        /// <summary>
        /// Returns a new number for the current year and week with sequence 0, by the same week
        /// rule as the parameterless constructor.
        /// </summary>
        public static SerialNumber Default
        {
            get
            {
                SerialNumber retValue = new SerialNumber();
                DateTime now = DateTime.Now;
                int week = CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(
                                         now, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
                retValue.storage[0] = IntToBCD(now.Year - 2000 - ((now.Month == 1 && week >= 52) ? 1 : 0));
                retValue.storage[1] = IntToBCD(week);
                retValue.storage[2] = 0;
                retValue.storage[3] = 0;
                return retValue;
            }
        }

        #endregion

    }
}
