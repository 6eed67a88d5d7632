/*
 * A temperature reading that is a value, an error, or unknown. Reading has meaning only when
 * Meaning is Temperature, and ToString prints the value or "ERROR" accordingly.
 */
using System;

namespace TORLANOR.BluetoothLEProducts
{
    public class TemperatureReading
    {
        public enum TemperatureReadingType
        {
            Unknown,
            Temperature,
            Error
        }

        public TemperatureReadingType Meaning;

        public decimal Reading;

        public TemperatureReading(decimal v)
        {
            Reading = v;
            Meaning = TemperatureReadingType.Temperature;
        }

        /// <summary>
        /// Being private, this leaves Unknown reachable from outside only by setting the public
        /// Meaning field. Error builds its instance through this constructor.
        /// </summary>
        private TemperatureReading()
        {
            Meaning = TemperatureReadingType.Unknown;
        }

        static public TemperatureReading Error
        {
            // Each access returns a new instance, so test with IsError rather than by reference.
            get { return new TemperatureReading { Meaning = TemperatureReadingType.Error }; }
        }

        public bool IsError
        {
            get { return Meaning == TemperatureReadingType.Error; }
        }

        public override string ToString()
        {
            switch (Meaning)
            {
                // Unknown also prints "ERROR", but IsError is true only for Error.
                case TemperatureReadingType.Unknown:
                case TemperatureReadingType.Error:
                    return "ERROR";
                case TemperatureReadingType.Temperature:
                    return Reading.ToString();
            }

            // Reached only for an enum value outside the three named ones.
            return String.Empty;
        }
    }
}
