/*
 * Holds a four-byte serial number: a BCD year offset from 2000, a BCD week of year, and two BCD
 * bytes forming a four-digit sequence number. Instances come from the current date, from four
 * bytes of a buffer, or from an eight-hex-digit string with an optional D prefix. They go back out
 * as bytes or as uppercase hex, so each form round-trips. Equality compares the four bytes, and
 * the hash reads them as one Int32. Year, WeekNumber and SequenceNumber decode and re-encode their
 * BCD fields in place.
 */
using System;
using System.Globalization;
using System.Text;

namespace TORLANOR.BluetoothLEProducts
{
    public class SerialNumber
    {
        /// <summary>
        /// Byte order is year minus 2000, week, sequence hundreds, sequence units. The byte-array
        /// and string constructors store raw values without checking BCD.
        /// </summary>
        private byte[] storage = new byte[4];

        public SerialNumber()
        {
            var now = DateTime.Now;

            var week = CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(now, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
            // The calendar can put a January date in week 52 or 53 of the previous year, so the
            // year is reduced by one in that case. For example, 1 January in week 53 stores the
            // prior year.
            storage[0] = IntToBCD(now.Year - 2000 - ((now.Month == 1 && week >= 52) ? 1 : 0));
            storage[1] = IntToBCD(week);
            // A new serial starts with sequence number zero.
            storage[2] = 0;
            storage[3] = 0;
        }

        /// <summary>
        /// Copies source[offset] through source[offset+3]; a shorter buffer makes the indexing
        /// throw.
        /// </summary>
        public SerialNumber(byte[] source, int offset)
        {
            storage[0] = source[offset];
            storage[1] = source[offset + 1];
            storage[2] = source[offset + 2];
            storage[3] = source[offset + 3];
        }

        public SerialNumber(string value)
        {
            // Four hex pairs need eight characters. A nine-character value with a D prefix keeps
            // eight after stripping, but an eight-character value starting with D keeps seven, so
            // Substring(6, 2) throws ArgumentOutOfRangeException. A null value throws when Length
            // is read.
            if (value.Length >= 8)
            {
                if ((value.StartsWith("D"))  ||
                    (value.StartsWith("d")))
                {
                    value = value.Substring(1);
                }
            
                byte v;
                // A pair that fails to parse as hex leaves its byte at 0. Parsing does not check
                // BCD, so "AB" stores 0xAB. Characters after the eighth are ignored.
                if (Byte.TryParse(value.Substring(0, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out v))
                {
                    storage[0] = v;
                }
                if (Byte.TryParse(value.Substring(2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out v))
                {
                    storage[1] = v;
                }
                if (Byte.TryParse(value.Substring(4, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out v))
                {
                    storage[2] = v;
                }
                if (Byte.TryParse(value.Substring(6, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out v))
                {
                    storage[3] = v;
                }
            }
            else
            {
                throw new ArgumentOutOfRangeException("value");
            }
        }

        /// <summary>
        /// Writes the bytes in the order the byte-array constructor reads them; the destination
        /// must hold offset+3.
        /// </summary>
        public void ExportToArray(byte[] destination, int offset)
        {
            destination[offset] = storage[0];
            destination[offset + 1] = storage[1];
            destination[offset + 2] = storage[2];
            destination[offset + 3] = storage[3];
        }

        public override bool Equals(object obj)
        {
            var other = obj as SerialNumber;
            // A null argument or one that is not a SerialNumber gives false.
            return ((other != null) && (isEqualStorage(this, other)));
        }

        public override int GetHashCode()
        {
            // Reads the four bytes as one Int32 in machine byte order, so equal storage always
            // gives equal hashes, consistent with Equals.
            return BitConverter.ToInt32(storage, 0);
        }

        public static bool operator ==(SerialNumber a, SerialNumber b)
        {
            return isEqualStorage(a, b);
        }

        /// <summary>
        /// Used by Equals and by both operators. Two nulls are equal, one null is not, and
        /// otherwise all four bytes must match. The object casts keep the null checks from calling
        /// the overloaded == and recursing.
        /// </summary>
        private static bool isEqualStorage(SerialNumber a, SerialNumber b)
        {
            bool result = true;

            if ((object)a == null && (object)b == null)
            {
                return true;
            }

            if ((object)a == null)
            {
                return false;
            }

            if ((object)b == null)
            {
                return false;
            }

            if (a.storage[0] != b.storage[0])
            {
                result = false;
            }
            if (a.storage[1] != b.storage[1])
            {
                result = false;
            }
            if (a.storage[2] != b.storage[2])
            {
                result = false;
            }
            if (a.storage[3] != b.storage[3])
            {
                result = false;
            }

            return result;
        }

        public static bool operator !=(SerialNumber a, SerialNumber b)
        {
            return !(isEqualStorage(a, b));
        }

        /// <summary>
        /// Compares four bytes of source at offset with storage and stops at the first mismatch.
        /// </summary>
        private bool MatchedPattern(byte[] source, int offset)
        {
            if (source[offset] != storage[0]) return false;
            if (source[offset + 1] != storage[1]) return false;
            if (source[offset + 2] != storage[2]) return false;
            if (source[offset + 3] != storage[3]) return false;

            return true;
        }

        private static int BCDtoInt(byte value)
        {
            // Decodes packed BCD: 0x23 gives 2*10+3 = 23. Nibbles above 9 are not rejected, so
            // 0xAB gives 10*10+11 = 111.
            return ((value >> 4) * 10) + (value & 0x0f);
        }

        private static byte IntToBCD(int value)
        {
            // Encodes 0–99 as BCD: 23 gives (2<<4)|3 = 0x23. The value is not range checked.
            return (byte)(((value / 10) << 4) | (value % 10));
        }

        public int Year
        {
            get
            {
                // The byte holds the offset from 2000, so 0x31 reads as 2031.
                return BCDtoInt(storage[0]) + 2000;
            }
            set
            {
                storage[0] = IntToBCD(value - 2000);
            }
        }

        public int WeekNumber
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

        /// <summary>
        /// Gives eight uppercase hex digits with no prefix, the form the string constructor reads
        /// back; ToStringNoPrefix gives the same output.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            
            for (int i = 0; i < 4; i++)
            {
                sb.Append(storage[i].ToString("X2"));
            }

            return sb.ToString();
        }
        
        public string ToStringNoPrefix()
        {
            StringBuilder sb = new StringBuilder();
            
            for (int i = 0; i < 4; i++)
            {
                sb.Append(storage[i].ToString("X2"));
            }

            return sb.ToString();
        }
        
        public string ToStringWithPrefix()
        {
            StringBuilder sb = new StringBuilder();
            // The string constructor strips this D again, so the nine-character result also parses
            // back.
            sb.Append("D");
            
            for (int i = 0; i < 4; i++)
            {
                sb.Append(storage[i].ToString("X2"));
            }

            return sb.ToString();
        }

        public int SequenceNumber
        {
            get
            {
                // Bytes 2 and 3 are the hundreds and units of a four-digit number: 0x12 and 0x34
                // give 1234.
                return (BCDtoInt(storage[2])*100) + BCDtoInt(storage[3]);
            }
            set
            {
                int remainder;
                int intermediate;

                // Splits into hundreds and remainder, so 1234 stores 0x12 and 0x34. Values above
                // 9999 or below zero do not fit the two BCD bytes.
                intermediate = value / 100;
                storage[2] = IntToBCD(intermediate);
                remainder = value - (intermediate * 100);
                storage[3] = IntToBCD(remainder);
            }
        }

        public static SerialNumber Default
        {
            get
            {
                // Fills the fields from the current date with sequence zero, using the same week
                // and January rule as the parameterless constructor.
                var result = new SerialNumber();
                var now = DateTime.Now;
                var week = CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(now, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
                result.storage[0] = IntToBCD(now.Year - 2000 - ((now.Month == 1 && week >= 52) ? 1 : 0));
                result.storage[1] = IntToBCD(week);
                result.storage[2] = 0;
                result.storage[3] = 0;

                return result;
            }
        }
    }
}
