using System;
using System.ComponentModel;

namespace TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types
{
    /// <summary>
    /// Class for working with Limit Setting Temperatures
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class LimitTemperature
    {
        /// <summary>
        /// Value that represents a limit with the limit not used
        /// </summary>
        private const int DisabledValue = 0xEFEF;

        /// <summary>
        /// Initializes a new instance of the <see cref="LimitTemperature"/> class.
        /// </summary>
        public LimitTemperature()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LimitTemperature"/> class.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="offset">The offset.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        /// <exception cref="System.ArgumentOutOfRangeException"></exception>
        public LimitTemperature(byte[] source, int offset)
        {
            // Layout is 2 bytes, read in host byte order by BitConverter, as (degrees C + 45) *
            // 100. The pair 0xEF 0xEF means the limit is not used.
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // The 2-byte minimum is what is enforced, whatever the message text says.
            if (source.Length < 2)
            {
                throw new ArgumentOutOfRangeException("source", "Must be at least 1 byte in size");
            }

            if (source.Length < 2 + offset)
            {
                throw new ArgumentOutOfRangeException("source", "Must be at least 1 bytes past the offset in size");
            }

            // The disabled marker is checked before decoding. Decoded as a number it would read
            // 0xEFEF = 61423, which gives 569.23 C.
            if (source[offset] == 0xEF && source[offset + 1] == 0xEF)
            {
                // A disabled limit keeps a placeholder Reading of 125.0 C. Callers should test
                // RepresentsDisabledLimit, not Reading.
                this.Reading = 125.0M;
                this.RepresentsDisabledLimit = true;                
            }
            else
            {
                // Example: raw 7000 gives 70.00 - 45 = 25.00 C. The range is -45.00 to 610.35 C.
                UInt16 rawTemperature = BitConverter.ToUInt16(source, offset);
                this.Reading = (decimal)rawTemperature;
                this.Reading /= 100;
                this.Reading -= 45;
            }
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
        /// Gets or sets a value indicating whether [represents disabled limit].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [represents disabled limit]; otherwise, <c>false</c>.
        /// </value>
        public bool RepresentsDisabledLimit
        {
            get;
            set;
        }


        /// <summary>
        /// Function to serialise Limit Temperature class instance to spec'd form  (45C bias added, times 100)
        /// </summary>
        /// <returns>Instance Serialised into spec'd form</returns>
        public byte[] ToBytes()
        {
            byte[] data = new byte[2];

            // A disabled limit always writes the marker, whatever Reading holds.
            if (this.RepresentsDisabledLimit == true)
            {
                return new byte[] { 0xEF, 0xEF };
            }

            UInt16 value = 0;
            decimal tempValue = this.Reading;
            tempValue += 45;                            // Bias by 45 C
            tempValue *= 100;                           // Scale for accuracy of 2dp!
            // Out-of-range values are written as 0, which decodes to -45 C rather than being
            // rejected.
            if ((tempValue > 65535) || (tempValue < 0)) // Out of range for storage in a UInt16
            {
                value = 0;
            }
            else
            {
                // The decimal-to-UInt16 cast truncates toward zero. Example: 20.005 C gives 6500.5
                // and is written as 6500.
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
            if (this.RepresentsDisabledLimit)
            {
                return "disabled";
            }

            // The text shows one decimal place, so a reading of 12.34 is shown as "12.3".
            return this.Reading.ToString("0.0");
        }
    }
}
