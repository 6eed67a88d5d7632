using System;
using System.ComponentModel;

namespace TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types
{
    /// <summary>
    /// Class to represent the Temperature trim on the ThermaDataLite Unit
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ThermaDataLiteTrim
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="ThermaDataLiteTrim"/> class.
        /// </summary>
        public ThermaDataLiteTrim()
        {
            this.Reading = 0.0M;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ThermaDataLiteTrim"/> class.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="offset">The offset.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        /// <exception cref="System.ArgumentOutOfRangeException"></exception>
        public ThermaDataLiteTrim(byte[] source, int offset)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            if (source.Length < 1)
            {
                // The 1-byte minimum is what is enforced, whatever the message text says.
                throw new ArgumentOutOfRangeException("source", "Must be at least 2 bytes in size");
            }

            if (source.Length < 1 + offset)
            {
                throw new ArgumentOutOfRangeException("source", "Must be at least 2 bytes past the offset in size");
            }

            // The trim is one byte stored as (trim + 4) * 10. Example: 43 gives 4.3 - 4 = +0.3 C.
            ushort rawTrim = source[offset];
            // Raw values from 10 to 70 are accepted, which is -3.0 to +3.0 C. Anything else falls
            // back to raw 40, a 0.0 C trim.
            if (rawTrim > 70)  // valid range is 1.0 to 7.0, i.e. -3.0 to 3.0 C after removing the bias of 4
            {
                rawTrim = 40;  // If don't have valid trim force back to 0.0 C trim
            }
            if (rawTrim < 10)
            {
                rawTrim = 40;  // If don't have valid trim force back to 0.0 C trim
            }                        

            this.Reading = rawTrim;
            this.Reading /= 10;
            this.Reading -= 4;
        }

        /// <summary>
        /// The Temperature Trim Value
        /// </summary>
        public decimal Reading
        {
            get;
            set;
        }

        /// <summary>
        /// Function to serialise ThermaDataLiteTrim class instance to spec'd form 
        /// </summary>
        /// <returns>Instance Serialised into spec'd form</returns>
        public byte[] ToBytes()
        {
            byte[] data = new byte[1];

            byte result;
            decimal tempValue = this.Reading;

            // The trim is clamped to -3 to +3 C before encoding, so the result always lies between
            // 10 and 70 and fits in a byte.
            if (tempValue > 3)
            {
                tempValue = 3;
            }

            if (tempValue < -3)
            {
                tempValue = -3;
            }

            tempValue += 4; // Bias by 4C           
            tempValue *= 10;

            // The cast truncates toward zero. Example: a trim of 0.25 gives 42.5, written as 42,
            // which reads back as 0.2.
            result = (byte)(tempValue);

            data[0] =  result;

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
