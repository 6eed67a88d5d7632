using System;
using System.ComponentModel;

namespace TORLANOR.ThermaDataLoggerMK1.Protocol.Types
{
    /// <summary>
    /// Sent as a little-endian ushort of (celsius + 45) * 100, covering -45.00 upwards in steps of
    /// 0.01.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class Temperature
    {
        /// <summary>
        /// Create a class from nothing
        /// </summary>
        public Temperature()
        {
            Reading = 0M;
        }

        /// <summary>
        /// Construct from an array of bytes
        /// </summary>
        /// <param name="source">The source</param>
        /// <param name="offset">The offset</param>
        public Temperature(byte[] source, int offset)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (source.Length < 2)
            {
                throw new ArgumentOutOfRangeException(nameof(source), "Must be at least 1 byte in size");
            }

            // Two bytes are read at offset, so the check needs offset + 2 bytes.
            if (source.Length < (2 + offset))
            {
                throw new ArgumentOutOfRangeException(nameof(source), "Must be at least 1 bytes past the offset in size");
            }

            ushort localReading = BitConverter.ToUInt16(source, offset);
            Reading = (decimal)localReading;
            Reading /= 100;  // get 0.01 degrees resolution
            // A raw value of 6500 decodes to 20.00.
            Reading -= 45; // the range is -45 to +150
        }

        public decimal Reading { get; set; }

        public byte[] ToBytes()
        {
            var target = new byte[2];
            ushort value = 0;
            var sum = Reading;
            sum += 45; // Add the offset
            sum *= 100;  // multiple by 100 to format as 1/100 of a degree
            // Values that fall outside the ushort range are encoded as 0, which decodes to -45.00.
            if (sum > 65535 || sum < 0)
            {
                value = 0;
            }
            else
            {
                value = (ushort)sum;
            }

            Array.Copy(BitConverter.GetBytes(value), 0, target, 0, 2);
            return target;
        }

        public override string ToString()
        {
            return Reading.ToString("0.0");
        }
    }
}
