using System;
using System.ComponentModel;

namespace TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types
{
    /// <summary>
    /// Class to encapsulate a Temperature value as it is sent via the device
    /// communication protocols.
    /// </summary>
    /// <remarks>
    /// Temperatures are represented with a 45 C bias, times 100, for all readings sent over
    /// the wire protocols.
    /// </remarks>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class Temperature
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Temperature"/> class.
        /// </summary>
        public Temperature()
        {
            this.Reading = 0.0M;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Temperature"/> class.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="offset">The offset.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        /// <exception cref="System.ArgumentOutOfRangeException"></exception>
        public Temperature(byte[] source, int offset)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            if (source.Length < 2)
            {
                throw new ArgumentOutOfRangeException("source", "Must be at least 1 byte in size");
            }

            if (source.Length < 2 + offset)
            {
                throw new ArgumentOutOfRangeException("source", "Must be at least 1 bytes past the offset in size");
            }

            // The value is read in host byte order as (C + 45) * 100. Example: raw 4500 gives 0.00
            // C.
            UInt16 rawTemperature = BitConverter.ToUInt16(source, offset);
            this.Reading = (decimal)rawTemperature;
            this.Reading /= 100;
            this.Reading -= 45;
        }

        /// <summary>
        /// The Temperature Value
        /// </summary>
        public decimal Reading
        {
            get;
            set;
        }

        /// <summary>
        /// Function to serialise Temperature class instance to spec'd form  (45C bias added, times 100)
        /// </summary>
        /// <returns>Instance Serialised into spec'd form</returns>
        public byte[] ToBytes()
        {
            byte[] data = new byte[2];

            UInt16 value = 0;
            decimal tempValue = this.Reading;
            tempValue += 45;                            // Bias by 45 C
            tempValue *= 100;                           // Scale for accuracy of 2dp!
            // Out-of-range values are written as 0, which reads back as -45 C.
            if ((tempValue > 65535) || (tempValue < 0)) // Out of range for storage in a UInt16
            {
                value = 0;
            }
            else
            {
                // The cast truncates toward zero. Example: 21.237 C gives 6623.7, written as 6623,
                // which reads back as 21.23.
                value = (UInt16)tempValue;
            }

            Array.Copy(BitConverter.GetBytes(value), 0, data, 0, 2);

            return data;
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return this.Reading.ToString("0.0");
        }
    }
}
