using System;
using System.Globalization;
using System.Text;

namespace TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types
{
    /// <summary>
    /// Class to represent the serial number (year, week and sequence of manufacture) on the ThermaDataLogger
    /// </summary>
    public class SerialNumber
    {
        /// <summary>
        /// Internal Storage.
        /// </summary>
        private readonly byte[] storage = new byte[4];

        /// <summary>
        /// Initializes a new instance of the <see cref="SerialNumber" /> class.
        /// </summary>        
        public SerialNumber()
        {
            DateTime currentTime = DateTime.Now;
            // The week follows the ISO-style rule (first four-day week, starting on Monday), so it
            // ranges from 1 to 53.
            int week = CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(currentTime, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
            this.storage[0] = IntToBCD(currentTime.Year - 2000 - ((currentTime.Month == 1 && week >= 52) ? 1 : 0));
            this.storage[1] = IntToBCD(week);
            // initalize remaining parts of serial number to zeros
            this.storage[2] = 0;
            this.storage[3] = 0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SerialNumber"/> class.
        /// </summary>
        /// <param name="source">Source.</param>
        /// <param name="offset">Offset.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        /// <exception cref="System.ArgumentOutOfRangeException"></exception>
        public SerialNumber(byte[] source, int offset)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            if (source.Length < 4)
            {
                throw new ArgumentOutOfRangeException("source");
            }

            if (source.Length < offset + 4)
            {
                throw new ArgumentOutOfRangeException("source");
            }

            // The raw bytes are copied as they are, with no BCD validation.
            Array.Copy(source, offset, this.storage, 0, 4);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SerialNumber"/> class.
        /// </summary>
        /// <param name="value">Value.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        /// <exception cref="System.ArgumentOutOfRangeException"></exception>
        public SerialNumber(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentNullException("value");
            }

            //Remove the [optional] D prefix from the serialised SN
            if (value.Length >= 8)
            {
                if (value.StartsWith("D") || value.StartsWith("d"))
                {
                    value = value.Substring(1);
                }

                // SN = YY WW SS
                byte tempValue;

                //YY
                if (byte.TryParse(value.Substring(0, 2), NumberStyles.Number, CultureInfo.InvariantCulture, out tempValue))
                {
                    // A byte is at most 255, so this upper check matters only for values 100 to
                    // 255.
                    if (tempValue <= 99)
                    {
                        this.storage[0] = IntToBCD(tempValue);
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException("value", "The year bytes must represent a year between 0 and 99");
                    }
                }
                else
                {
                    throw new ArgumentOutOfRangeException("value", "Argument must contain numbers");
                }

                //WW
                if (byte.TryParse(value.Substring(2, 2), NumberStyles.Number, CultureInfo.InvariantCulture, out tempValue))
                {
                    // The week limit is 57 here. The ISO week computation elsewhere gives at most
                    // 53.
                    if (tempValue <= 57)
                    {
                        this.storage[1] = IntToBCD(tempValue);
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException("value", "The week bytes must represent a week number between 0 and 57");
                    }
                }
                else
                {
                    throw new ArgumentOutOfRangeException("value", "Argument must contain numbers");
                }

                //SS - first part
                if (byte.TryParse(value.Substring(4, 2), NumberStyles.Number, CultureInfo.InvariantCulture, out tempValue))
                {
                    if (tempValue <= 99)
                    {
                        this.storage[2] = IntToBCD(tempValue);
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException("value", "The serial bytes (first half) must represent a value between 0 and 99");
                    }
                }
                else
                {
                    throw new ArgumentOutOfRangeException("value", "Argument must contain numbers");
                }

                //SS - second part
                if (byte.TryParse(value.Substring(6, 2), NumberStyles.Number, CultureInfo.InvariantCulture, out tempValue))
                {
                    if (tempValue <= 99)
                    {
                        this.storage[3] = IntToBCD(tempValue);
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException("value", "The serial bytes (second half) must represent a value between 0 and 99");
                    }
                }
                else
                {
                    throw new ArgumentOutOfRangeException("value", "Argument must contain numbers");
                }
            }
            else
            {
                throw new ArgumentOutOfRangeException("value");
            }
        }

        /// <summary>
        /// Exports to array.
        /// </summary>
        /// <param name="destination">The destination.</param>
        /// <param name="offset">The offset.</param>
        public void ExportToArray(byte[] destination, int offset)
        {
            // Exactly 4 bytes are copied, so destination must have room from offset onward.
            Array.Copy(this.storage, 0, destination, offset, 4);
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object"/> to compare with this instance.</param>
        /// <returns>
        /// 	<c>true</c> if the specified <see cref="System.Object"/> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            SerialNumber rhs = obj as SerialNumber;

            if (rhs != null)
            {
                return isEqualStorage(this, rhs);
            }

            return false;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            // The hash is built from the same 4 bytes that equality compares, so equal serials
            // hash alike. The byte order depends on the platform's endianness.
            return BitConverter.ToInt32(this.storage, 0);
        }

        /// <summary>
        /// Implements the ==.
        /// </summary>
        /// <param name="a">First serial number</param>
        /// <param name="b">Second serial number to compare</param>
        /// <returns>Bool indicating whether they are the same</returns>
        public static bool operator ==(SerialNumber a, SerialNumber b)
        {
            return isEqualStorage(a, b);
        }

        /// <summary>
        /// Determines whether [is equal storage] [the specified a].
        /// </summary>
        /// <param name="a">First Serial number.</param>
        /// <param name="b">Second Serial number.</param>
        /// <returns>
        ///   <c>true</c> if [is equal storage] [the specified a]; otherwise, <c>false</c>.
        /// </returns>
        private static bool isEqualStorage(SerialNumber a, SerialNumber b)
        {
            bool isEqual = true;

            // Casting to object avoids calling the overloaded == recursively.
            if ((object)a == null &&
                (object)b == null)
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
                isEqual = false;
            }

            if (a.storage[1] != b.storage[1])
            {
                isEqual = false;
            }

            if (a.storage[2] != b.storage[2])
            {
                isEqual = false;
            }

            if (a.storage[3] != b.storage[3])
            {
                isEqual = false;
            }

            return isEqual;
        }

        /// <summary>
        /// Implements the !=.
        /// </summary>
        /// <param name="a">First serial number</param>
        /// <param name="b">Second serial number to compare</param>
        /// <returns>Bool indicating whether they are different</returns>
        public static bool operator !=(SerialNumber a, SerialNumber b)
        {
            return !isEqualStorage(a, b);
        }

        /// <summary>
        /// Determines whether the pattern of bytes in the serial number matches.
        /// </summary>
        /// <param name="source">Source.</param>
        /// <param name="offset">Offset.</param>
        /// <returns>
        ///   <c>true</c> if [matched pattern] [the specified source]; otherwise, <c>false</c>.
        /// </returns>
        private bool MatchedPattern(byte[] source, int offset)
        {
            if (source[offset + 0] != this.storage[0])
            {
                return false;
            }

            if (source[offset + 1] != this.storage[1])
            {
                return false;
            }

            if (source[offset + 2] != this.storage[2])
            {
                return false;
            }

            if (source[offset + 3] != this.storage[3])
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Converts a BCD format integer to a normal Integer
        /// </summary>
        /// <param name="value">Value in BCD</param>
        /// <returns>Converted value.</returns>
        private static int BCDtoInt(byte value)
        {
            // Example: 0x25 gives 2 * 10 + 5 = 25. Nibbles above 9 are not rejected.
            return (((value >> 4) * 10) + (value & 0x0F));
        }

        /// <summary>
        /// Converts a normal integer value into a BCD integer
        /// </summary>
        /// <param name="value">Value in int</param>
        /// <returns>Converted value.</returns>
        private static byte IntToBCD(int value)
        {
            // Valid only for 0 to 99. Example: 25 gives 0x25. A negative value or one of 100 or
            // more produces a byte that is not valid BCD.
            return (byte)(((value / 10) << 4) | (value % 10));
        }

        #region Properties

        /// <summary>
        /// Gets or sets the year of manufacture.
        /// </summary>
        /// <value>The year.</value>
        public int Year
        {
            get
            {
                return BCDtoInt(this.storage[0]) + 2000;
            }
            set
            {
                // The year must be between 2000 and 2099 to stay inside the BCD range.
                this.storage[0] = IntToBCD(value - 2000);
            }
        }

        /// <summary>
        /// Gets or sets the week number of manufacture.
        /// </summary>
        /// <value>The week number.</value>
        public int WeekNumber
        {
            get
            {
                return BCDtoInt(this.storage[1]);
            }
            set
            {
                this.storage[1] = IntToBCD(value);
            }
        }


        #endregion

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// Has the year, week and sequence number all appended together, without the D prefix.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            StringBuilder buff = new StringBuilder();
            for (int index = 0; index < 4; index++)
            {
                // "X2" on BCD bytes prints the decimal digits directly. Example: year byte 0x21
                // prints as "21".
                buff.Append(this.storage[index].ToString("X2"));
            }

            return buff.ToString();
        }

        /// <summary>
        /// Converts to string no prefix.
        /// </summary>
        /// <returns>string</returns>
        public string ToStringNoPrefix()
        {
            StringBuilder buff = new StringBuilder();
            for (int index = 0; index < 4; index++)
            {
                buff.Append(this.storage[index].ToString("X2"));
            }

            return buff.ToString();
        }
        
        /// <summary>
        /// Converts to string with prefix.
        /// </summary>
        /// <returns>
        /// string
        /// </returns>
        public string ToStringWithPrefix()
        {
            StringBuilder buff = new StringBuilder();
            buff.Append("D");

            for (int index = 0; index < 4; index++)
            {
                buff.Append(this.storage[index].ToString("X2"));
            }

            return buff.ToString();
        }
        

        /// <summary>
        /// Gets or sets the sequence number on the label.
        /// </summary>
        /// <value>The sequence number.</value>
        public int SequenceNumber
        {
            get
            {
                return (BCDtoInt(this.storage[2]) * 100) + BCDtoInt(this.storage[3]);
            }
            set
            {
                // Valid for sequence numbers 0 to 9999. Example: 1234 gives bytes 0x12 and 0x34.
                int reminder = value / 100;
                this.storage[2] = IntToBCD(reminder);

                reminder = value - (reminder * 100);
                this.storage[3] = IntToBCD(reminder);
            }
        }

        /// <summary>
        /// Generates a default serial number for the current time.
        /// </summary>
        /// <value>The default.</value>
        public static SerialNumber Default
        {
            get
            {
                // The parameterless constructor already fills the same fields, so the assignments
                // below repeat that work.
                SerialNumber ret = new SerialNumber();

                DateTime now = DateTime.Now;

                int week = CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(now, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
                ret.storage[0] = IntToBCD(now.Year - 2000 - ((now.Month == 1 && week >= 52) ? 1 : 0));
                ret.storage[1] = IntToBCD(week);
                ret.storage[2] = 0;
                ret.storage[3] = 0;

                return ret;
            }
        }
    }
}
