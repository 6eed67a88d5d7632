/*
 * Holds one logged temperature with its unit and time, and converts it to and from the logger's
 * 6-byte record: four bytes of date-time followed by a 16-bit value whose top bit marks Fahrenheit
 * and whose low 15 bits hold (reading + 45) × 100. Six 0xFF bytes mark an unused slot; decoding
 * one sets the -5555.5 sentinel and a flag that makes ToBytes emit the 0xFF pattern again.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace TORLANOR.ThermaDataLoggerMK1.Protocol.Types
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class SavedReading
    {
        public enum UnitsEnum
        {
            DegreesC = 0,
            DegreesF = 1,
            /// <summary>
            /// The aliases share the two underlying values, so any of these names selects the same
            /// unit.
            /// </summary>
            DegC = DegreesC,
            Deg_C = DegreesC,
            Deg_F = DegreesF,
            Fahrenheit = DegreesF
        }

        public SavedReading(SavedReading.UnitsEnum units, Decimal Reading, UtcDateTimeOrNotSpecified dateTime)
        {
            this.Units = units;
            this.Reading = Reading;
            this.IndicatedDateTime = dateTime;
        }

        public SavedReading(byte[] source, int offset, TimeSpan tzOffset)
        {
            if ((source[offset + 0] == 0xFF) && (source[offset + 1] == 0xFF) && (source[offset + 2] == 0xFF) && (source[offset + 3] == 0xFF) && (source[offset + 4] == 0xFF) && (source[offset + 5] == 0xFF))
            {
                this.IndicatedDateTime = UtcDateTimeOrNotSpecified.NotSpecified;
                this.Reading = -5555.5M;
                this.Units = SavedReading.UnitsEnum.DegreesC;
                this.WasSerialisedFromBytesAndHasNotUsedPattern = true;
            }
            else
            {
                this.WasSerialisedFromBytesAndHasNotUsedPattern = false;
                IndicatedDateTime = source.GetDateTimeFromArray(offset, tzOffset);
                // For example raw 0x1A2C is 6700 with the top bit clear, giving 67.00 - 45 = 22.00
                // in degrees C; 0x9A2C gives the same number in degrees F.
                ushort value = BitConverter.ToUInt16(source, offset + 4);
                this.Units = ((value & 0x8000) > 0) ? SavedReading.UnitsEnum.DegreesF : SavedReading.UnitsEnum.DegreesC;
                value &= 0x7fff;
                Reading = (decimal)(value);
                Reading /= 100;
                Reading -= 45;
                // The largest 15-bit value, 0x7FFF, decodes to 327.67 - 45 = 282.67, which lands
                // here and becomes the sentinel.
                if (Reading > 250)  // our response code for disconnected channel - NB temperature in degrees Fahrenheit
                {
                    this.Reading = -5555.5M;
                }
            }
        }

        public bool WasSerialisedFromBytesAndHasNotUsedPattern { get; private set; }

        public UtcDateTimeOrNotSpecified IndicatedDateTime { get; private set; }

        public Decimal Reading { get; private set; }

        public SavedReading.UnitsEnum Units { get; private set; }

        public string ToString(CultureInfo culture)
        {
            return Reading.ToString(culture);
        }

        public byte[] ToBytes()
        {
            var source = new byte[6];
            // The flag wins over the fields, so a slot read as unused always writes back as six
            // 0xFF bytes.
            if (this.WasSerialisedFromBytesAndHasNotUsedPattern)
            {
                return new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
            }

            // The date-time fills bytes 0 to 3 and the value fills bytes 4 and 5, in the
            // platform's byte order.
            source.SetDateTimeToArray(0, this.IndicatedDateTime);
            ushort value = 0;
            Decimal temp = Reading;
            temp += 45;
            temp *= 100; // 0.01 resolution
            // The cast truncates and does not guard against readings below -45; the -5555.5
            // sentinel is written as the largest value, which decodes back to the sentinel.
            value = (Reading == -5555.5M) ? (ushort)0x7fff : (ushort)temp;
            if (Units == UnitsEnum.DegreesF)
            {
                value |= 0x8000;
            }
            Array.Copy(BitConverter.GetBytes(value), 0, source, 4, 2);
            return source;
        }
    }
}
