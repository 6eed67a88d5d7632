/*
 * Converts values between Celsius, Fahrenheit and Kelvin and turns them into and out of text.
 * Absolute values go through Celsius as a pivot in ConvertToReadingType, and differences go
 * through ConvertToReadingOffsetType. The display-format overloads take the unit from
 * IDisplayFormat, convert to it, then format with the suffix from ToUnitString. Types that are not
 * temperatures are never converted; they are formatted in their own unit.
 */
using System;
using System.Globalization;
using System.Linq;
using TORLANOR.ThermaDataStudio.Extension.Handlers;

namespace TORLANOR.ThermaDataStudio.Extension.ReadingHandler
{
    /// <summary>
    /// Unit conversion and text forms of <see cref="ReadingType"/> values, as <see cref="Reading"/>
    /// and <see cref="ReadingOffset"/> use them. The unit texts are the ones their parsers read back.
    /// </summary>
    public static class ReadingTypeExtensions
    {
        public static bool IsTemperature(this ReadingType readingType)
        {
            // Only these three types can be converted; both conversion methods throw for any other
            // pair of different types.
            return readingType == ReadingType.Celsius || readingType == ReadingType.Fahrenheit || readingType == ReadingType.Kelvin;
        }

        public static ReadingType ToReadingType(this TemperatureDisplayUnit unit)
        {
            // Any display unit other than Fahrenheit or Kelvin, including a value outside the
            // enum, maps to Celsius.
            switch (unit)
            {
                case TemperatureDisplayUnit.Fahrenheit:
                    return ReadingType.Fahrenheit;
                case TemperatureDisplayUnit.Kelvin:
                    return ReadingType.Kelvin;
                default:
                    return ReadingType.Celsius;
            }
        }

        /// <summary>
        /// Converts an absolute value, e.g. 20°C gives 68°F and 293.15K.
        /// </summary>
        public static decimal ConvertToReadingType(this ReadingType from, decimal value, ReadingType to)
        {
            // Equal types return the value before the temperature check, so Humidity to Humidity
            // succeeds while Humidity to Celsius throws.
            if (from == to) return value;
            if (!from.IsTemperature() || !to.IsTemperature())
            {
                // The message uses the unit texts, e.g. "Can not convert %RH to °C"; a type with
                // no unit text leaves a blank in the message.
                throw new ArgumentException("Can not convert " + from.ToUnitString() + " to " + to.ToUnitString());
            }

            // Celsius is the pivot: 68°F gives (68 - 32) / 1.8 = 20, and then Kelvin gives 20 +
            // 273.15 = 293.15. Decimal division can leave a long fraction, e.g. 70°F gives
            // 21.111…°C.
            decimal celsius = from == ReadingType.Fahrenheit ? (value - 32m) / 1.8m : from == ReadingType.Kelvin ? value - 273.15m : value;
            return to == ReadingType.Fahrenheit ? celsius * 1.8m + 32m : to == ReadingType.Kelvin ? celsius + 273.15m : celsius;
        }

        /// <summary>
        /// Converts a difference, e.g. an offset of 1°C gives 1.8°F and 1K.
        /// </summary>
        public static decimal ConvertToReadingOffsetType(this ReadingType from, decimal value, ReadingType to)
        {
            if (from == to) return value;
            if (!from.IsTemperature() || !to.IsTemperature())
            {
                throw new ArgumentException("Can not convert " + from.ToUnitString() + " to " + to.ToUnitString());
            }

            // Kelvin and Celsius degrees are the same size, so only Fahrenheit is scaled and the
            // 32 and 273.15 shifts are left out. For example, an offset of 2°F gives 2 / 1.8 =
            // 1.111… in Celsius or Kelvin.
            decimal celsius = from == ReadingType.Fahrenheit ? value / 1.8m : value;
            return to == ReadingType.Fahrenheit ? celsius * 1.8m : celsius;
        }

        public static string ToReadingString(this ReadingType readingType, decimal value, int decimalPlaces)
        {
            // Uses the current culture, so the decimal separator follows the user's settings, e.g.
            // "21,50°C" under a culture that uses a comma.
            return readingType.ToReadingString(value, decimalPlaces, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// The value with the unit, e.g. "21.5°C"; Disabled, Error and RepresentsAudit give their name.
        /// </summary>
        public static string ToReadingString(this ReadingType readingType, decimal value, int decimalPlaces, IFormatProvider formatProvider)
        {
            switch (readingType)
            {
                case ReadingType.Disabled:
                    return "Disabled";
                case ReadingType.Error:
                    return "Error";
                case ReadingType.RepresentsAudit:
                    return "Audit";
                default:
                    // "F" plus decimalPlaces rounds to that many places: 21.456 with 2 gives
                    // "21.46°C". Types with no unit text, such as Unknown, give the number alone.
                    return value.ToString("F" + decimalPlaces, formatProvider) + readingType.ToUnitString();
            }
        }

        /// <summary>
        /// Temperatures are shown in the unit and with the decimal places the display format asks for.
        /// </summary>
        public static string ToReadingString(this ReadingType readingType, decimal value, IDisplayFormat format, IFormatProvider formatProvider)
        {
            // Non-temperatures keep their own unit and take only DecimalPlaces from the format.
            if (!readingType.IsTemperature())
            {
                return readingType.ToReadingString(value, format.DecimalPlaces, formatProvider);
            }

            var displayType = format.UnitToDisplayTemperatureIn.ToReadingType();
            // For example, a Celsius reading of 20 with a Fahrenheit display and 1 decimal place
            // gives "68.0°F".
            return displayType.ToReadingString(readingType.ConvertToReadingType(value, displayType), format.DecimalPlaces, formatProvider);
        }

        public static string ToReadingOffsetString(this ReadingType readingType, decimal value, IDisplayFormat format, IFormatProvider formatProvider)
        {
            if (!readingType.IsTemperature())
            {
                return readingType.ToReadingString(value, format.DecimalPlaces, formatProvider);
            }

            var displayType = format.UnitToDisplayTemperatureIn.ToReadingType();
            // Uses the offset conversion, so a 1°C offset shown in Fahrenheit is "1.8°F", not
            // "33.8°F".
            return displayType.ToReadingString(readingType.ConvertToReadingOffsetType(value, displayType), format.DecimalPlaces, formatProvider);
        }

        /// <summary>
        /// Reads a unit text such as "°C", "C", "%RH" or "mA" (any case); an unknown text gives Unknown.
        /// </summary>
        public static ReadingType StringToType(this string unit)
        {
            // Removes OtherSymbol characters, such as the degree sign, and all whitespace, then
            // upper-cases. As a result "°c", " F " and "%rh" all match, and "pH" becomes "PH". A
            // null unit throws ArgumentNullException from Where.
            var text = new string(unit.Where(c => char.GetUnicodeCategory(c) != UnicodeCategory.OtherSymbol && !char.IsWhiteSpace(c)).ToArray()).ToUpperInvariant();
            switch (text)
            {
                case "C":
                    return ReadingType.Celsius;
                case "F":
                    return ReadingType.Fahrenheit;
                case "K":
                    return ReadingType.Kelvin;
                case "%RH":
                    return ReadingType.Humidity;
                case "V":
                    return ReadingType.Voltage;
                case "MA":
                    return ReadingType.Current;
                case "PH":
                    return ReadingType.Ph;
                default:
                    return ReadingType.Unknown;
            }
        }

        /// <summary>
        /// Round-trips with StringToType: "°C" loses its degree sign and reads back as Celsius, and
        /// "mA" upper-cases to "MA". Each of the seven unit types therefore returns itself, while
        /// other types give empty text, which StringToType reads as Unknown.
        /// </summary>
        private static string ToUnitString(this ReadingType readingType)
        {
            switch (readingType)
            {
                case ReadingType.Celsius:
                    return "°C";
                case ReadingType.Fahrenheit:
                    return "°F";
                case ReadingType.Kelvin:
                    return "K";
                case ReadingType.Humidity:
                    return "%RH";
                case ReadingType.Voltage:
                    return "V";
                case ReadingType.Current:
                    return "mA";
                case ReadingType.Ph:
                    return "PH";
                default:
                    return string.Empty;
            }
        }
    }
}
