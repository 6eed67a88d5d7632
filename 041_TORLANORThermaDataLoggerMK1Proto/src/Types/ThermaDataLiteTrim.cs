using System;
using System.ComponentModel;

namespace TORLANOR.ThermaDataLoggerMK1.Protocol.Types
{
    /// <summary>
    /// The trim is sent as one byte holding (trim + 4) * 10, which gives a range of -3.0 to +3.0 in
    /// steps of 0.1.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ThermaDataLiteTrim
    {
        /// <summary>
        /// Create a class from nothing
        /// </summary>
        public ThermaDataLiteTrim()
        {
            Reading = 0M;
        }

        /// <summary>
        /// Construct from an array of bytes
        /// </summary>
        /// <param name="source">The source</param>
        /// <param name="offset">The offset</param>
        public ThermaDataLiteTrim(byte[] source, int offset)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (source.Length < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(source), "Must be at least 2 bytes in size");
            }

            // Only one byte is read at offset, so the length check needs offset + 1 bytes.
            if (source.Length < (1 + offset))
            {
                throw new ArgumentOutOfRangeException(nameof(source), "Must be at least 2 bytes past the offset in size");
            }

            ushort localReading = source[offset];
            // A byte outside 10 to 70 falls back to 40, which decodes to a trim of zero; for
            // example 0xFF reads as 0.0.
            if (localReading > 70)
                localReading = 40;
            if (localReading < 10)
                localReading = 40;
            Reading = (decimal)localReading;
            // A byte of 55 gives 5.5 and then a trim of 1.5.
            Reading /= 10;  // get 0.1 degrees resolution
            Reading -= 4; // this is the trim - gives range -3 -> +3
        }

        public decimal Reading { get; set; }

        public byte[] ToBytes()
        {
            var target = new byte[1];
            byte temp = 0;
            var sum = Reading;
            // The value is clamped to +/-3 before encoding so the byte stays within 10 to 70.
            if (sum > 3)
                sum = 3;

            if (sum < -3)
                sum = -3;
            sum += 4; // Add the offset
            sum *= 10;  // multiple between -3.0C and +3.0C by 10
            // The cast truncates, so any digits below 0.1 are dropped.
            temp = (byte)sum;
            target[0] = temp;
            return target;
        }

        public override string ToString()
        {
            return Reading.ToString("0.0");
        }
    }
}
