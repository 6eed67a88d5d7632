/*
 * A temperature limit that is a set value, explicitly disabled, or unknown. Limit has meaning only
 * when Meaning is Temperature, and ToString prints the value or "Disabled" accordingly.
 */
using System;

namespace TORLANOR.BluetoothLEProducts
{
    public class TemperatureLimit
    {
        public enum TemperatureLimitType
        {
            Unknown,
            Temperature,
            Disabled
        }

        public TemperatureLimitType Meaning;

        public decimal Limit;

        public TemperatureLimit(decimal f)
        {
            Limit = f;
            Meaning = TemperatureLimitType.Temperature;
        }

        public TemperatureLimit()
        {
            // Limit stays 0. IsDisabled is false for Unknown, even though ToString prints
            // "Disabled" for it.
            Meaning = TemperatureLimitType.Unknown;
        }

        static public TemperatureLimit Disabled
        {
            // Each access returns a new instance, so test with IsDisabled rather than by
            // reference.
            get { return new TemperatureLimit { Meaning = TemperatureLimitType.Disabled }; }
        }

        public bool IsDisabled
        {
            get { return Meaning == TemperatureLimitType.Disabled; }
        }

        public override string ToString()
        {
            switch (Meaning)
            {
                case TemperatureLimitType.Unknown:
                case TemperatureLimitType.Disabled:
                    return "Disabled";
                case TemperatureLimitType.Temperature:
                    return Limit.ToString();
            }

            // Reached only for an enum value outside the three named ones.
            return String.Empty;
        }
    }
}
