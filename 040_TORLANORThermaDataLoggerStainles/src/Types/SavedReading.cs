using System;
using System.ComponentModel;
using System.Globalization;

namespace TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types
{
    /// <summary>
    /// Class to represent Temperatures that were saved to the internal memory of the CRS
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class SavedReading
    {
        /// <summary>
        /// Possible values for Temperature Units
        /// </summary>
        public enum UnitsEnum
        {
            /// <summary>
            /// Represents that temperature is shown in deg c
            /// </summary>
            DegreesC = 0,

            /// <summary>
            /// Represents that temperature is shown in deg f
            /// </summary>
            DegreesF = 1,

            // Names the Stainless Steel Pro add-in (019) uses for the same units.
            DegC = DegreesC,
            Celsius = DegreesC,
            DegF = DegreesF,
            Fahrenheit = DegreesF,
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SavedReading"/> class.
        /// </summary>
        /// <param name="units">Temperature Units</param>
        /// <param name="Reading">Temperature Value</param>
        /// <param name="dateTime">Date / Time indicated by the unit.</param>
        public SavedReading(UnitsEnum units, decimal Reading, UtcDateTimeOrNotSpecified dateTime)
        {
            this.Units = units;
            this.Reading = Reading;

            this.IndicatedDateTime = dateTime;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SavedReading" /> class by deserialising
        /// from a buffer.
        /// </summary>
        /// <param name="source">Source buffer.</param>
        /// <param name="offset">Offset in buffer.</param>
        /// <param name="tzOffset">The UTC Offset for the timezone.</param>
        public SavedReading(byte[] source, int offset, TimeSpan tzOffset)
        {
            // Six 0xFF bytes mark an unused pigeon hole. There is no bounds check, so offset + 5
            // must lie inside source.
            if (source[offset + 0] == 0xFF &&
                source[offset + 1] == 0xFF &&
                source[offset + 2] == 0xFF &&
                source[offset + 3] == 0xFF &&
                source[offset + 4] == 0xFF &&
                source[offset + 5] == 0xFF)
            {
                // Unused slots get the sentinel reading -5555.5 and a flag so that callers can
                // skip them.
                this.IndicatedDateTime = UtcDateTimeOrNotSpecified.NotSpecified;
                this.Reading = -5555.5M;
                this.Units = UnitsEnum.DegreesC;
                this.WasSerialisedFromBytesAndHasNotUsedPattern = true;

            }
            else
            {
                this.WasSerialisedFromBytesAndHasNotUsedPattern = false;
                // Bytes 0 to 3 hold the timestamp and bytes 4 and 5 hold the temperature with the
                // units bit.
                this.IndicatedDateTime = PacketCommonExtensions.GetDateTimeFromArray(source, offset, tzOffset);

                UInt16 packedTempUnits = BitConverter.ToUInt16(source, offset + 4);
                // The error code is compared with the units bit masked off, so it is recognised
                // whether the top bit is set or clear.
                if ((packedTempUnits & 0x7FFF) == 0x7424)  // If reading stored as error open circuit or error short.
                {
                    // ReadingAsNumber keeps the masked raw value so the error code stays available
                    // while Reading shows -5555.5.
                    this.ReadingAsNumber = (int)(packedTempUnits & 0x7FFF); // Allow decode of original high or low error code value
                    this.Reading = -5555.5M;                                // To put saved reading into error state
                    this.Units = UnitsEnum.DegreesF;                        // force unit of measure to deg F can't relay on instrument being set deg c
                }
                else
                {
                    // Temperature units are snapshot at time of storage
                    this.Units = (UnitsEnum)(((packedTempUnits & 0x8000) > 0) ? 1 : 0);

                // Mask out the temperature units for holding in the reading
                    packedTempUnits &= 0x7FFF; //- bit 16 used for snapshot of temperature units deg C or deg F
                // Example: a raw 0x1B58 (7000) with the units bit clear gives 25.00 in DegreesC.
                this.Reading = (decimal)packedTempUnits;
                this.ReadingAsNumber = (int)packedTempUnits;
                this.Reading /= 100;
                this.Reading -= 45;
             

                // Values above 259.7 are treated as over range and set to the same -5555.5 error
                // sentinel.
                if ( this.Reading > 259.7M)
           {
                    this.Reading = -5555.5M;    // Over range so put into error state
               }
                }

            }
        }

        /// <summary>
        ///  Gets the reading as a 16 bit integer
        /// </summary>
        public int ReadingAsNumber { get; private set; }

        /// <summary>
        ///  Gets flag indicating the this Saved Reading was deserialised from a Packet and has a pattern
        ///  indicating it is a peculiar case of its "NotSpecified" case.
        /// </summary>
        public bool WasSerialisedFromBytesAndHasNotUsedPattern { get; private set; }

        /// <summary>
        /// Gets the date / time id indicated by the device.
        /// </summary>
        public UtcDateTimeOrNotSpecified IndicatedDateTime { get; private set; }

        /// <summary>
        /// Gets the reading that was serialised into the packet.
        /// </summary>
        public Decimal Reading { get; private set; }

        /// <summary>
        /// Gets the units that the saved reading was saved in.
        /// </summary>
        public UnitsEnum Units { get; private set; }

        /// <summary>
        /// Returns Reading as a string representation    
        /// </summary>
        /// <param name="culture">The Culture Information</param>
        /// <returns>string representation of the given reading</returns>
        public string ToString(CultureInfo culture)
        {
            return Reading.ToString(culture);
        }

        /// <summary>
        /// Converts the fields in this class to a byte array for serialisation.
        /// </summary>
        /// <returns>Reading instance as array of bytes</returns>
        public byte[] ToBytes()
        {
            // This writes the same 6-byte layout that the byte constructor reads: timestamp in
            // bytes 0 to 3, then the value.
            byte[] data = new byte[6];

            PacketCommonExtensions.SetDateTimeToArray(data, 0, this.IndicatedDateTime);

            if (this.WasSerialisedFromBytesAndHasNotUsedPattern)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    data[i] = 0xFF;
                }

                return data;
            }

            UInt16 value = 0;
            decimal tempValue = this.Reading;
            tempValue += 45;    // Bias by 45 C
            tempValue *= 100;   // Scale for accuracy of 2dp
            // The sentinel -5555.5 writes back the raw value kept in ReadingAsNumber. Any other
            // value below -45 gives a negative decimal, and the cast then throws OverflowException.
            // A value over 282.67 collides with the units bit.
            if (this.Reading == -5555.5M)
            {
                value = (UInt16)this.ReadingAsNumber;
            }
            else
            {
                value = (UInt16)tempValue;
            }

            if (this.Units == UnitsEnum.DegreesF)
            {
                // The units bit is ORed in after scaling, so readings must stay below 0x8000 / 100
                // - 45 = 282.68.
                value = (ushort)(value | 0x8000);   // High bit temperature units used deg C (clear) or deg F (set)
            }

            Array.Copy(BitConverter.GetBytes(value), 0, data, 4, 2);

            return data;
        }
    }
}
