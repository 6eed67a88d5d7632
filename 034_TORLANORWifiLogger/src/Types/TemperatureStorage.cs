using System;

namespace TORLANOR.WifiLogger.Types
{
    /// <summary>
    /// A reading is three bytes, a 24-bit value in BitConverter byte order. The low 20 bits hold
    /// hundredths of a unit offset by 1000 (raw 102500 gives 25.00), bits 20 and 21 the unit code
    /// of TemperatureReadingType, bit 22 marks an audit check and bit 23 the second sensor. A raw
    /// reading of 0xFFFFF is an error and 0xFFFFE means no reading.
    /// </summary>
    public class TemperatureStorage
    {
        private const uint ErrorRaw = 0xFFFFF;
        private const uint NoReadingRaw = 0xFFFFE;

        public enum SensorSource
        {
            Sensor1 = 0,
            Sensor2 = 1
        }

        public enum TemperatureStorageConstructorValue
        {
            Unknown = 0,
            Error = 1,
            NoReading = 3
        }

        public TemperatureStorage(byte[] value)
        {
            if (value == null)
            { throw new ArgumentNullException("value"); }
            if (value.Length != 3)
            { throw new ArgumentException("this object needs a three byte value passed in", "value"); }
            uint combined = (uint)(value[0] | (value[1] << 8) | (value[2] << 16));
            uint raw = combined & 0xFFFFF;
            Units = (TemperatureReadingType)((combined >> 20) & 0x3);
            IsAuditCheck = (combined & 0x400000) > 0;
            Sensor = (combined & 0x800000) > 0 ? SensorSource.Sensor2 : SensorSource.Sensor1;
            if (raw == ErrorRaw)
            {
                IsError = true;
            }
            else if (raw == NoReadingRaw)
            {
                IsNoValidReading = true;
            }
            else
            {
                Reading = raw / 100m - 1000m;
            }
        }

        public TemperatureStorage(TemperatureReadingType Units, decimal value)
        {
            this.Units = Units;
            this.Reading = value;
        }

        public TemperatureStorage(TemperatureReadingType Units, TemperatureStorageConstructorValue value)
        {
            switch (value)
            {
                case TemperatureStorageConstructorValue.Error:
                    IsError = true;
                    break;
                case TemperatureStorageConstructorValue.NoReading:
                    IsNoValidReading = true;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("value");
            }
            this.Units = Units;
        }

        /// <summary>
        /// Returns a new Celsius instance on each access.
        /// </summary>
        public static TemperatureStorage Error
        {
            get { return new TemperatureStorage(TemperatureReadingType.DegreesC, TemperatureStorageConstructorValue.Error); }
        }

        public decimal Reading { get; set; }
        public TemperatureReadingType Units { get; set; }
        public SensorSource Sensor { get; set; }
        public bool IsError { get; set; }
        public bool IsNoValidReading { get; set; }
        public bool IsAuditCheck { get; set; }

        /// <summary>
        /// The studio wants Celsius: Fahrenheit is converted, other units are returned as they are.
        /// </summary>
        public decimal ToDegreesCForStudio()
        {
            if (Units == TemperatureReadingType.DegreesF)
            {
                return (Reading - 32.0m) / 1.8m;
            }
            return Reading;
        }

        /// <summary>
        /// The inverse of the byte constructor. The reading is truncated to hundredths.
        /// </summary>
        public byte[] GetBytes()
        {
            uint raw;
            if (IsError)
                raw = ErrorRaw;
            else if (IsNoValidReading)
                raw = NoReadingRaw;
            else
                raw = (uint)((Reading + 1000m) * 100m) & 0xFFFFF;
            raw |= ((uint)Units & 0x3) << 20;
            if (IsAuditCheck)
                raw |= 0x400000;
            if (Sensor == SensorSource.Sensor2)
                raw |= 0x800000;
            return new byte[] { (byte)raw, (byte)(raw >> 8), (byte)(raw >> 16) };
        }

        /// <summary>
        /// This copies three bytes starting at offset; the array must hold at least offset + 3 bytes.
        /// </summary>
        internal static TemperatureStorage FromArray(byte[] value, int offset)
        {
            byte[] vals = new byte[3];
            Array.Copy(value, offset, vals, 0, 3);
            return new TemperatureStorage(vals);
        }
    }
}
