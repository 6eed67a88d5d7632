using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using TORLANOR.ThermaDataStudio.Extension.Handlers;
using TORLANOR.ThermaDataStudio.Extension.Utils;
using IDisplayFormat = TORLANOR.ThermaDataStudio.Extension.Handlers.IDisplayFormat;

namespace TORLANOR.ThermaDataStudio.Extension.ReadingHandler
{
    /// <summary>
    /// Stores a reading.
    /// </summary>
    public class Reading : IComparable, IEquatable<Reading>
    {
        private ReadingType readingType;
        private decimal value;

        /// <summary>
        /// Initializes a new instance of the <see cref="Reading"/> class.
        /// </summary>
        public Reading(decimal value, ReadingType readingType)
        {
            this.readingType = readingType;
            this.value = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Reading"/> class.
        /// </summary>
        public Reading(decimal value, TemperatureDisplayUnit readingType)
        {
            this.readingType = readingType.ToReadingType();
            this.value = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Reading"/> class from a string
        /// </summary>
        public Reading(string reading)
        {
            if (reading == null)
            {
                throw new ArgumentNullException();
            }

            // The parser returns its failure instead of throwing it, which lets TryParse reuse it
            // without a try/catch. Here it is rethrown.
            Exception ex = ParseReadingString(reading);
            if (ex != null) throw ex;
        }

        private Reading()
        {
        }


        /// <summary>
        /// Currently a temperatures only (All types aside from RepresentAudits).
        /// I.E if you are set to Celsuis and a temperature is displayed it is in celsuis.
        /// However if a probe reads faranheit and your settings are in celsuis it will convert before storing it.
        /// </summary>
        public ReadingType ReadingType
        {
            get => readingType;
            set
            {
                // Reading raises no change notification. This check only skips the write.
                if (value == readingType) return;
                readingType = value;
            }
        }

        /// <summary>
        /// This is the value associated with the reading.
        /// </summary>
        public decimal Value
        {
            get => value;
            set
            {
                if (value == this.value) return;
                this.value = value;
            }
        }

        /// <summary>
        /// Represents a disabled reading.
        /// <see cref="ReadingType"/> represents the units this value is in.
        /// </summary>
        public static Reading Disabled => new Reading(decimal.Zero, ReadingType.Disabled);

        /// <summary>
        /// Represents a reading of -999.99°C
        /// <see cref="ReadingType"/> represents the units this value is in.
        /// </summary>
        public static Reading Error => new Reading(decimal.Zero, ReadingType.Error);

        /// <summary>
        /// This reading represents RepresentsAudit (-888.88°C)
        /// This is what is stored in the logs when there is a data point that was present at the original time the user downloaded a log, but ontop of which there were subsequent user download jobs.
        /// This will calculate to -888.88°C etc.
        /// <see cref="ReadingType"/> represents the units this value is in.
        /// </summary>
        public static Reading Audit => new Reading(decimal.Zero, ReadingType.RepresentsAudit);

        /// <summary>
        /// Adds a <see cref="ReadingOffset"/> to a reading.
        /// </summary>
        public static Reading operator +(Reading reading1, ReadingOffset reading2)
        {
            // Mutates and returns the left operand rather than making a new Reading, so every
            // holder of reading1 sees the sum. Disabled, Error and Audit build a fresh instance on
            // each access, so they are not shared. A null operand throws NullReferenceException.
            if (reading1.ReadingType == reading2.ReadingType)
            {
                reading1.Value += reading2.Value;
                return reading1;
            }

            // The offset is brought into the reading's unit with the offset conversion, not the
            // absolute one.
            if (reading1.ReadingType.IsTemperature() && reading2.ReadingType.IsTemperature())
            {
                reading1.Value += reading2.ReadingType.ConvertToReadingOffsetType(reading2.Value, reading1.ReadingType);
                return reading1;
            }

            throw new Exception("Can not add a non temperature with a temperature value.");
        }

        /// <summary>
        /// Subtracts a <see cref="ReadingOffset"/> from a reading.
        /// </summary>
        public static Reading operator -(Reading reading1, ReadingOffset reading2)
        {
            // Copies the offset through its string form so the negation below leaves the caller's
            // offset unchanged. The copy keeps only what ToString writes and must parse back.
            var temp = new ReadingOffset(reading2.ToString());
            temp.Value *= decimal.MinusOne;
            return reading1 + temp;
        }

        /// <summary>
        /// Ensures two <see cref="Reading"/> object have the same reading values.
        /// </summary>
        public static bool operator ==(Reading reading1, Reading reading2)
        {
            // The static object.Equals returns true when both sides are null and false when only
            // one is.
            if (ReferenceEquals(reading1, null) || ReferenceEquals(reading2, null))
            {
                return Equals(reading1, reading2);
            }

            return reading1.Equals(reading2);
        }

        /// <summary>
        /// Ensures two <see cref="Reading"/> object have different values.
        /// </summary>
        public static bool operator !=(Reading reading1, Reading reading2)
        {
            if (ReferenceEquals(reading1, null) || ReferenceEquals(reading2, null))
            {
                return !Equals(reading1, reading2);
            }

            return !reading1.Equals(reading2);
        }

        /// <summary>
        /// Compares that one reading is larger than a second <see cref="Reading"/>   object
        /// </summary>
        public static bool operator >(Reading reading1, Reading reading2)
        {
            // A null left operand is never greater than anything.
            if (reading1 == null) return false;
            return reading1.CompareTo(reading2) == 1;
        }

        /// <summary>
        /// Compares that one reading is smaller than a second <see cref="Reading"/>   object
        /// </summary>
        public static bool operator <(Reading reading1, Reading reading2)
        {
            if (reading1 == null) return false;
            return reading1.CompareTo(reading2) == -1;
        }

        /// <summary>
        /// Compares that one reading is larger or equal to than a second <see cref="Reading"/>   object
        /// </summary>
        public static bool operator >=(Reading reading1, Reading reading2)
        {
            // A null left operand gives false here, while <= gives true for a null left operand.
            if (reading1 == null) return false;
            return reading1.CompareTo(reading2) == 1 || reading1 == reading2;
        }

        /// <summary>
        /// Compares that one reading is smaller or equal to than a second <see cref="Reading"/>   object
        /// </summary>
        public static bool operator <=(Reading reading1, Reading reading2)
        {
            if (reading1 == null) return true;
            return reading1.CompareTo(reading2) == -1 || reading1 == reading2;
        }

        /// <summary>
        /// Creates a new <see cref="Reading"/>   from a string object, the new object will be returned, and the out parameter will be set to true if this was successful.
        /// </summary>
        /// <returns>True if the parsing was successful (meaning this method should be called in an if statement) and out reading will contain the new reading</returns>
        public static bool TryParse(string temperatureString, out Reading reading)
        {
            // A null or empty string returns false without parsing. On any failure the out value
            // is null.
            var newReading = new Reading();

            if (!string.IsNullOrEmpty(temperatureString))
            {
                Exception ex = newReading.ParseReadingString(temperatureString);

                reading = ex == null ? newReading : null;

                return ex == null;
            }

            reading = null;
            return false;
        }

        /// <summary>
        /// Compares that one reading is larger than a second <see cref="Reading"/>
        /// </summary>
        public int CompareTo(object obj)
        {
            // Null sorts below every reading.
            if (obj == null)
            {
                return 1;
            }

            if (!(obj is Reading))
            {
                throw new ArgumentException("Object not of type Reading", nameof(obj));
            }

            Reading reading = (Reading)obj;

            // Two readings of the same type compare equal regardless of Value when that type is
            // Disabled, Error or RepresentsAudit. For example, Disabled with 0 and Disabled with 5
            // give 0.
            if (reading.readingType == readingType && (!(reading.readingType != ReadingType.Disabled && reading.readingType != ReadingType.Error) || reading.readingType == ReadingType.RepresentsAudit))
            {
                return 0;
            }

            // Two readings of different types throw unless both are temperatures; two readings of
            // the same type, such as two mA readings, compare by Value below.
            if (reading.ReadingType != ReadingType && (!reading.ReadingType.IsTemperature() || !ReadingType.IsTemperature()))
            {
                throw new ArgumentException("Can not compare 2 diffrent types of non temperature values", nameof(obj));
            }

            if (!this.ReadingType.Equals(reading.ReadingType))
            {
                // Readings in different temperature units are compared after both are converted to
                // Celsius.
                return this.ReadingType.ConvertToReadingType(Value,ReadingType.Celsius).CompareTo(reading.ReadingType.ConvertToReadingType(reading.Value, ReadingType.Celsius));
            }

            return Value.CompareTo(reading.Value);
        }

        /// <inheritdoc />
        public bool Equals(Reading other)
        {
            if (other == null)
            {
                return false;
            }

            // Same rule as CompareTo: matching Disabled, Error or RepresentsAudit readings are
            // equal whatever their Value.
            if (other.readingType == readingType && (!(other.readingType != ReadingType.Disabled && other.readingType != ReadingType.Error) ||
                                                     other.readingType == ReadingType.RepresentsAudit))
            {
                return true;
            }

            // Temperatures in different units are equal when their Celsius conversions are equal.
            if (this.ReadingType.IsTemperature() && other.ReadingType.IsTemperature() && !this.ReadingType.Equals(other.ReadingType))
            {
                return this.ReadingType.ConvertToReadingType(Value, ReadingType.Celsius).Equals(other.ReadingType.ConvertToReadingType(other.Value, ReadingType.Celsius));
            }

            // Same unit, or a non-temperature type, needs an exact type and value match. decimal
            // equality treats 1.0 and 1.00 as equal.
            return Value.Equals(other.Value) && ReadingType.Equals(other.ReadingType);
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // The runtime type must match exactly, so a derived instance never equals a plain
            // Reading.
            return obj.GetType() == GetType() && Equals((Reading)obj);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Hashes what Equals compares: the type alone for Disabled, Error and RepresentsAudit,
            // and the Celsius value for temperatures in any unit.
            if (ReadingType == ReadingType.Disabled || ReadingType == ReadingType.Error || ReadingType == ReadingType.RepresentsAudit) return (int)ReadingType;
            if (ReadingType.IsTemperature()) return ReadingType.ConvertToReadingType(Value, ReadingType.Celsius).GetHashCode();
            return ((int)ReadingType * 397) ^ Value.GetHashCode();
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return this.ReadingType.ToReadingString(Value,1);
        }

        /// <summary>
        /// To string method that takes formatProvider
        /// </summary>
        public string ToString(IFormatProvider formatProvider)
        {
            return this.ReadingType.ToReadingString(Value, 1, formatProvider);
        }

        /// <summary>
        /// To string method that takes an <see cref="IDisplayFormat"/> format param.
        /// </summary>
        /// <param name="format">A format to use.</param>
        /// <returns>A reading in the selected format.</returns>
        public string ToString(IDisplayFormat format)
        {
            return this.ToString(format, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// To string method that takes an <see cref="IDisplayFormat"/> format param and an <see cref="IFormatProvider"/>.
        /// </summary>
        /// <param name="format">A format to use.</param>
        /// <param name="formatProvider">A provider to format numbers as.</param>
        /// <returns>A reading in the selected format.</returns>
        public string ToString(IDisplayFormat format, IFormatProvider formatProvider)
        {
            return this.ReadingType.ToReadingString(Value, format, formatProvider);
        }

        /// <summary>
        /// Parses a string and sets the value and <see cref="ReadingType"/> of the current <see cref="Reading"/>.
        /// </summary>
        private Exception ParseReadingString(string reading)
        {
            // Commas become dots first, so "21,5°C" reads as "21.5°C". Split keeps the captured
            // groups, and empty pieces are dropped. "21.5°C" gives "21.5", "5", "°C"; "21°C" gives
            // "21", "°C". Any extra text before or after the match adds a piece, so the length
            // check rejects it.
            var localReadingList = Regex.Split(reading.Replace(',', '.'), @"(-?\d+\.?(\d+)?) ?(\p{So}?C|mA|PH|\p{So}?F|%RH|K|V)", RegexOptions.IgnoreCase).Where(x => !string.IsNullOrEmpty(x)).ToArray();

            if (localReadingList.Length != 3 && localReadingList.Length != 2) // Ensures that it is either a reading type with a char or a number only.
            {

                return new ArgumentOutOfRangeException("reading", $"Unable to parse the reading : {reading}");
            }

            if (decimal.TryParse(localReadingList[0], NumberStyles.Number, CultureInfo.InvariantCulture, out decimal val))
            {
                Value = val;
            }
            else
            {
               return new ArgumentOutOfRangeException("reading", $"Unable to parse the reading value for : {reading}");
            }

            // The unit is always the last piece. Value is already set by this point.
            ReadingType = localReadingList[localReadingList.Length-1].StringToType();

            return null;
        }

    }
}
