/*
 * Keeps each stored setting as a single string and converts it both ways. Each constructor turns a
 * value of one setting type into text, and the explicit operator for that type parses the text
 * back. A value written by one constructor reads back through the operator for the same type.
 * Numbers, times and dates are written with the invariant culture, so the stored text does not
 * depend on the user's regional settings.
 */
using System;
using System.Globalization;
using TORLANOR.ThermaDataLogger.Thermocouple;

namespace TCLogger
{
    /// <summary>
    /// One stored setting as the string kept in the registry: built from a value of a setting's
    /// type, and turned back into that type by its conversion operator. Numbers and dates use the
    /// invariant culture; a temperature is "value;units;input type".
    /// </summary>
    internal class RegistryStorageValue
    {
        /// <summary>
        /// Only FromString uses this, to wrap text that is already in stored form.
        /// </summary>
        private RegistryStorageValue()
        {
        }

        public string Value { get; private set; }

        /// <summary>
        /// Does the same as the string constructor; callers can use whichever reads better.
        /// </summary>
        public static RegistryStorageValue FromString(string value)
        {
            return new RegistryStorageValue { Value = value };
        }

        public RegistryStorageValue(string value) { Value = value; }

        /// <summary>
        /// Gives "True" or "False", which bool.Parse reads back.
        /// </summary>
        public RegistryStorageValue(bool value) { Value = value.ToString(CultureInfo.InvariantCulture); }

        public RegistryStorageValue(int value) { Value = value.ToString(CultureInfo.InvariantCulture); }

        /// <summary>
        /// The "c" format gives text such as "01:30:00" for 90 minutes, and ParseExact with "c"
        /// reads it back.
        /// </summary>
        public RegistryStorageValue(TimeSpan value) { Value = value.ToString("c", CultureInfo.InvariantCulture); }

        /// <summary>
        /// A null date is stored as an empty string. The "o" format keeps the date's kind, and
        /// RoundtripKind restores that kind when it is read back.
        /// </summary>
        public RegistryStorageValue(DateTime? value) { Value = value?.ToString("o", CultureInfo.InvariantCulture) ?? string.Empty; }

        /// <summary>
        /// The enum is stored as its byte value, so a stored setting keeps its meaning only while
        /// the enum's numeric values stay the same.
        /// </summary>
        public RegistryStorageValue(NumberOfInputsEnum value) { Value = ((byte)value).ToString(CultureInfo.InvariantCulture); }

        public RegistryStorageValue(TCLoggerStartStopModes value) { Value = ((byte)value).ToString(CultureInfo.InvariantCulture); }

        public RegistryStorageValue(TCLoggerWrappingMode value) { Value = ((byte)value).ToString(CultureInfo.InvariantCulture); }

        public RegistryStorageValue(TCLoggerTemperature value)
        {
            // A value of 12.5 is stored as "12.5;" followed by the byte values of the units and
            // the input type, joined by semicolons. A null temperature is stored as an empty
            // string.
            Value = value == null ? string.Empty : string.Join(";", value.Value.ToString(CultureInfo.InvariantCulture), (byte)value.Units, (byte)value.InputType);
        }

        public static explicit operator string(RegistryStorageValue value) => value.Value;

        public static explicit operator bool(RegistryStorageValue value) => bool.Parse(value.Value);

        public static explicit operator int(RegistryStorageValue value) => int.Parse(value.Value, CultureInfo.InvariantCulture);

        public static explicit operator TimeSpan(RegistryStorageValue value) => TimeSpan.ParseExact(value.Value, "c", CultureInfo.InvariantCulture);

        public static explicit operator DateTime?(RegistryStorageValue value) => DateTime.Parse(value.Value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);

        public static explicit operator NumberOfInputsEnum(RegistryStorageValue value) => (NumberOfInputsEnum)byte.Parse(value.Value, CultureInfo.InvariantCulture);

        public static explicit operator TCLoggerStartStopModes(RegistryStorageValue value) => (TCLoggerStartStopModes)byte.Parse(value.Value, CultureInfo.InvariantCulture);

        public static explicit operator TCLoggerWrappingMode(RegistryStorageValue value) => (TCLoggerWrappingMode)byte.Parse(value.Value, CultureInfo.InvariantCulture);

        public static explicit operator TCLoggerTemperature(RegistryStorageValue value)
        {
            // The parts are read by position in the order the constructor writes them: value, then
            // units, then input type.
            var parts = value.Value.Split(';');
            return TCLoggerTemperature.Create(decimal.Parse(parts[0], CultureInfo.InvariantCulture), (TCLoggerTemperatureUnits)byte.Parse(parts[1], CultureInfo.InvariantCulture), (ThermoCoupleInputType)byte.Parse(parts[2], CultureInfo.InvariantCulture));
        }
    }
}
