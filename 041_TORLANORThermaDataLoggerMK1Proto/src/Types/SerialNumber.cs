/*
 * Holds a serial number as four BCD bytes, two decimal digits each: year since 2000, week of year,
 * and the high and low halves of a four-digit sequence. It can be built from the current date,
 * from four bytes in an array or from an eight-digit string with an optional D prefix. It is
 * written back with ExportToArray or shown as hex, which prints the BCD digits as the decimal
 * digits they hold. Equality, the operators and the hash code all compare the same four bytes.
 */
using System;
using System.Text;
using System.Globalization;

namespace TORLANOR.ThermaDataLoggerMK1.Protocol.Types
{
    public class SerialNumber
    {
        // New serial number is (D) YYWWXXYY
        // 
        // YY - Year
        // WW - Week Number
        // XXYY - Sequence Number
        private readonly byte[] storage = new byte[4];

        public SerialNumber()
        {
            var today = System.DateTime.Now;
            // Weeks start on Monday and week 1 is the first with four days in the new year, so
            // early January can fall in week 52 or 53 of the previous year.
            var week = System.Globalization.CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(today, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
            // Such a January date is given the previous year, e.g. January 2021 in week 53 gives
            // IntToBCD(20) = 0x20; the sequence starts at zero.
            storage[0] = IntToBCD(today.Year - 2000 - ((today.Month == 1 && week >= 52) ? 1 : 0));
            storage[1] = IntToBCD(week);
            storage[2] = 0;
            storage[3] = 0;
        }

        public SerialNumber(byte[] source, int offset)
        {
            if (source is null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            // Checks that the array holds four bytes from the offset; the bytes are copied as they
            // stand, with no BCD check.
            if (source.Length < 4)
            {
                throw new ArgumentOutOfRangeException(nameof(source));
            }

            if (source.Length < (offset + 4))
            {
                throw new ArgumentOutOfRangeException(nameof(source));
            }

            storage[0] = source[offset + 0];
            storage[1] = source[offset + 1];
            storage[2] = source[offset + 2];
            storage[3] = source[offset + 3];
        }

        /// <summary>
        /// Construct a serial number from a string representation
        /// </summary>
        /// <param name="value">An 8 digit string representing the serial number, optionally prefixed with D</param>
        public SerialNumber(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentNullException(nameof(value));
            }

            // After any D prefix is removed, the digits are read in pairs at positions 0, 2, 4 and
            // 6, each parsed as a number and stored as one BCD byte, so "D24150123" gives 0x24,
            // 0x15, 0x01, 0x23.
            if (value.Length >= 8)
            {
                // remove the D off the start
                if (value.StartsWith("D") || value.StartsWith("d"))
                {
                    value = value.Substring(1);
                }

                if (byte.TryParse(value.Substring(0, 2), NumberStyles.Number, CultureInfo.InvariantCulture, out var year))
                {
                    if (year <= 99)
                    {
                        storage[0] = IntToBCD(year);
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException(nameof(value), "The year bytes must represent a year between 0 and 99");
                    }
                }
                else
                {
                    throw new ArgumentOutOfRangeException(nameof(value), "Argument must contain numbers");
                }


                if (byte.TryParse(value.Substring(2, 2), NumberStyles.Number, CultureInfo.InvariantCulture, out var week))
                {
                    if (week <= 57)
                    {
                        storage[1] = IntToBCD(week);
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException(nameof(value), "The week bytes must represent a week number between 0 and 57");
                    }
                }
                else
                {
                    throw new ArgumentOutOfRangeException(nameof(value), "Argument must contain numbers");
                }

                if (byte.TryParse(value.Substring(4, 2), NumberStyles.Number, CultureInfo.InvariantCulture, out var first))
                {
                    if (first <= 99)
                    {
                        storage[2] = (Byte)IntToBCD(first);
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException(nameof(value), "The serial bytes (first half) must represent a value between 0 and 99");
                    }
                }
                else
                {
                    throw new ArgumentOutOfRangeException(nameof(value), "Argument must contain numbers");
                }

                if (byte.TryParse(value.Substring(6, 2), NumberStyles.Number, CultureInfo.InvariantCulture, out var second))
                {
                    if (second <= 99)
                    {
                        storage[3] = (Byte)IntToBCD(second);
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException(nameof(value), "The serial bytes (second half) must represent a value between 0 and 99");
                    }
                }
                else
                {
                    throw new ArgumentOutOfRangeException(nameof(value), "Argument must contain numbers");
                }
            }
            else
            {
                throw new ArgumentOutOfRangeException(nameof(value));
            }
        }

        /// <summary>
        /// Export this serial number the the destination array
        /// </summary>
        /// <param name="destination">The array to export to</param>
        /// <param name="offset">The offset in the target array</param>
        public void ExportToArray(byte[] destination, int offset)
        {
            // Indexing throws IndexOutOfRangeException if fewer than four bytes follow the offset;
            // bytes go out in stored order, so the byte-array constructor reads them back
            // unchanged.
            destination[offset + 0] = storage[0];
            destination[offset + 1] = storage[1];
            destination[offset + 2] = storage[2];
            destination[offset + 3] = storage[3];
        }

        public override bool Equals(Object obj)
        {
            if (!(obj is SerialNumber other))
            {
                return false;
            }

            return isEqualStorage(this, other);
        }

        public override int GetHashCode()
        {
            // Built from the same four bytes that Equals compares, so equal serials always hash
            // alike.
            return BitConverter.ToInt32(storage, 0);
        }

        public static bool operator==(SerialNumber a, SerialNumber b) 
        {
            // Delegates to isEqualStorage, so comparing with null works: two nulls are equal and
            // one null is not.
            return isEqualStorage(a, b);
        }

        private static bool isEqualStorage(SerialNumber a, SerialNumber b)
        {
            // Every byte is checked before returning; any mismatch leaves the result false.
            bool bEquals = true;
            if (a is null && b is null)
            {
                return true;
            }

            if (a is null)
            {
                return false;
            }

            if (b is null)
            {
                return false;
            }

            if (a.storage[0] != b.storage[0])
            {
                bEquals = false;
            }

            if (a.storage[1] != b.storage[1])
            {
                bEquals = false;
            }

            if (a.storage[2] != b.storage[2])
            {
                bEquals = false;
            }

            if (a.storage[3] != b.storage[3])
            {
                bEquals = false;
            }

            return bEquals;
        }

        public static bool operator !=(SerialNumber a, SerialNumber b)
        {
            return !isEqualStorage(a, b);
        }

        private bool MatchedPattern(byte[] source, int offset)
        {
            // Returns true only when the four bytes at the offset match storage in order.
            if (source[offset + 0] != storage[0])
            {
                return false;
            }

            if (source[offset + 1] != storage[1])
            {
                return false;
            }

            if (source[offset + 2] != storage[2])
            {
                return false;
            }

            if (source[offset + 3] != storage[3])
            {
                return false;
            }

            return true;
        }

        private static int BCDtoInt(byte value)
        {
            // Reads a BCD byte as two decimal digits, e.g. 0x24 gives 2 × 10 + 4 = 24.
            return ((value >> 4) * 10) + (value & 0x0F);
        }

        private static byte IntToBCD(int value)
        {
            // Puts the tens in the high nibble and the units in the low one, e.g. 24 gives (2 <<
            // 4) | 4 = 0x24.
            return (byte)(((value / 10) << 4) | (value % 10));
        }

        public int Year
        {
            // The year is stored as two digits after 2000, so 0x24 reads as 2024 and setting 2024
            // stores 0x24.
            get => BCDtoInt(storage[0]) + 2000;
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

        public override string ToString()
        {
            var values = new StringBuilder();
            // Hex of each BCD byte prints its two decimal digits, so 0x24, 0x15, 0x01, 0x23 gives
            // "24150123".
            for (uint i = 0; i < 4; i++)
            {
                values.Append(storage[i].ToString("X2"));
            }
            return values.ToString();
        }

        public string ToStringNoPrefix()
        {
            // Gives the same text as ToString.
            var values = new StringBuilder();
            for (uint i = 0; i < 4; i++)
            {
                values.Append(storage[i].ToString("X2"));
            }
            return values.ToString();
        }

        public string ToStringWithPrefix()
        {
            var values = new StringBuilder();
            // Matches the form the string constructor accepts, so the result parses back to an
            // equal serial.
            values.Append("D");
            for (uint i = 0; i < 4; i++)
            {
                values.Append(storage[i].ToString("X2"));
            }
            return values.ToString();
        }

        public int SequenceNumber
        {
            get
            {
                // Joins the two BCD bytes as hundreds and units, e.g. 0x01 and 0x23 give 1 × 100 +
                // 23 = 123.
                return BCDtoInt(storage[2]) * 100 + BCDtoInt(storage[3]);
            }
            set
            {
                // Splits the value into its top and bottom two digits: 123 gives 1 as 0x01 and 23
                // as 0x23; values 0 to 9999 fit.
                var thousands = value / 100;
                storage[2] = IntToBCD(thousands);
                var hundreds = value - (thousands * 100);
                storage[3] = IntToBCD(hundreds);
            }
        }

        public static SerialNumber Default
        {
            get
            {
                // Returns a new serial for the current year and week with sequence 0, by the same
                // rule as the parameterless constructor.
                var data = new SerialNumber();
                var today = System.DateTime.Now;
                var week = System.Globalization.CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(today, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
                data.storage[0] = IntToBCD(today.Year - 2000 - ((today.Month == 1 && week >= 52) ? 1 : 0));
                data.storage[1] = IntToBCD(week);
                data.storage[2] = 0;
                data.storage[3] = 0;
                return data;
            }
        }
    }
}
