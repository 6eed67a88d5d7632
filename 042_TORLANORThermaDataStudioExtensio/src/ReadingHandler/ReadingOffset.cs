using TORLANOR.ThermaDataStudio.Extension.Handlers;
using TORLANOR.ThermaDataStudio.Extension.Utils;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using IDisplayFormat = TORLANOR.ThermaDataStudio.Extension.Handlers.IDisplayFormat;

namespace TORLANOR.ThermaDataStudio.Extension.ReadingHandler
{
    /// <summary>
    /// Represents an offset to a <see cref="Reading"/>.
    /// </summary>
    public class ReadingOffset : IComparable, IEquatable<ReadingOffset>, INotifyPropertyChanged
    {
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
                // ReadingOffset, unlike Reading, raises PropertyChanged for its own changes.
                if (value == readingType) return;
                readingType = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// This is the value associated with the offset.
        /// </summary>
        public decimal Value
        {
            get => value;
            set
            {
                if (value == this.value) return;
                this.value = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReadingOffset"/> class.
        /// </summary>
        public ReadingOffset(decimal value, ReadingType readingType)
        {
            this.readingType = readingType;
            this.value = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReadingOffset"/> class from a string
        /// </summary>
        public ReadingOffset(string reading)
        {
            if (reading == null)
            {
                throw new ArgumentNullException();
            }

            Exception ex = ParseReadingString(reading);
            if (ex != null) throw ex;
        }

        private ReadingOffset()
        {
        }

        /// <summary>
        /// Creates a new <see cref="ReadingOffset"/>   from a string object, the new object will be returned, and the out parameter will be set to true if this was successful.
        /// </summary>
        /// <returns>True if the parsing was successful (meaning this method should be called in an if statement) and out reading will contain the new reading</returns>
        public static bool TryParse(string temperatureString, out ReadingOffset reading)
        {
            // A null or empty string returns false without parsing. On any failure the out value
            // is null.
            var newReading = new ReadingOffset();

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
        /// Compares that one reading is larger than a second <see cref="ReadingOffset"/>
        /// </summary>
        public int CompareTo(object obj)
        {
            // Null sorts below every offset.
            if (obj == null)
            {
                return 1;
            }

            if (!(obj is ReadingOffset))
            {
                throw new ArgumentException("Object not of type ReadingOffset", nameof(obj));
            }

            ReadingOffset reading = (ReadingOffset)obj;

            // This type has no Disabled, Error or RepresentsAudit shortcut. Two offsets of different
            // types throw unless both are temperatures; two of the same type compare by Value below.
            if (reading.ReadingType != ReadingType && (!reading.ReadingType.IsTemperature() || !ReadingType.IsTemperature()))
            {
                throw new ArgumentException("Can not compare 2 diffrent non temperature values", nameof(obj));
            }

            if (!this.ReadingType.Equals(reading.ReadingType))
            {
                // Uses the offset conversion to Celsius, so a difference is compared as a
                // difference rather than as an absolute temperature.
                return this.ReadingType.ConvertToReadingOffsetType(Value, ReadingType.Celsius).CompareTo(reading.ReadingType.ConvertToReadingOffsetType(reading.Value, ReadingType.Celsius));
            }

            return Value.CompareTo(reading.Value);
        }

        /// <inheritdoc />
        public bool Equals(ReadingOffset other)
        {
            if (other == null)
            {
                return false;
            }

            // Offsets in different temperature units are equal when their Celsius offset
            // conversions match.
            if (this.ReadingType.IsTemperature() && other.ReadingType.IsTemperature() && !this.ReadingType.Equals(other.ReadingType))
            {
                return this.ReadingType.ConvertToReadingOffsetType(Value, ReadingType.Celsius).Equals(other.ReadingType.ConvertToReadingOffsetType(other.Value, ReadingType.Celsius));
            }

            // Equals(object) and == are not overridden here, so both stay reference-based. Only
            // this method compares by unit and value.
            return Value.Equals(other.Value) && ReadingType.Equals(other.ReadingType);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return this.ReadingType.ToReadingString(Value, 1);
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
            // Only this overload formats as an offset. The other ToString overloads use
            // ToReadingString.
            return this.ReadingType.ToReadingOffsetString(Value, format, formatProvider);
        }

        /// <inheritdoc />
        public event PropertyChangedEventHandler PropertyChanged;

        /// <inheritdoc />
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copying the handler first means a subscriber removed between the check and the call
            // cannot cause a null invocation.
            var handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Parses a string and sets the value and <see cref="ReadingType"/> of the current <see cref="ReadingOffset"/>.
        /// </summary>
        private Exception ParseReadingString(string reading)
        {
            // Values are set through the properties, so parsing raises PropertyChanged for Value
            // and ReadingType.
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
           

            ReadingType = localReadingList[localReadingList.Length-1].StringToType();

            return null;
        }

        private ReadingType readingType;
        private decimal value;

    }
}
