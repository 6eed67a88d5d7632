/*
 * Decodes a 7-byte live-reading block into three temperatures and a unit flag. Input 1, input 2
 * and the cold-junction reading sit at offsets 0, 2 and 4. The unit is held in bit 0 of byte 6.
 * Construction follows the same pattern as the configuration packet: it checks the length, reads
 * the Units mapping offset, picks Fahrenheit when bit 0 is set and Celsius otherwise, then calls
 * the inherited MapFromArray.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace TORLANOR.ThermaDataLogger.Thermocouple
{
    public class LiveReadingsPacket : TCLoggerPacketBase
    {
        /// <summary>
        /// Where a proper array is returned from the unit
        /// </summary>
        /// <param name="value"></param>
        public LiveReadingsPacket(byte[] value)
            : base(value.Length)
        {
            // Only exactly 7 bytes are accepted: three two-byte temperature slots plus one unit
            // byte.
            if (value.Length != 7)
            {
                throw new ArgumentException("The array of byte passed into this was not 191 bytes in length", "value");
            }

            NumberOfBytesInArray = value.Length;

            // Reflection finds offset 6 from the Units mapping, so the unit is decided before the
            // readings are decoded.
            PropertyInfo unitsPI = GetType().GetProperty("Units");
            object[] unitsTags = unitsPI.GetCustomAttributes(typeof(MappingAttribute), false);

            if (unitsTags.Length > 0)
            {
                MappingAttribute theMapping = unitsTags[0] as MappingAttribute;
                if (theMapping != null)
                {
                    // For example, a unit byte of 0x01 selects DegreesF and 0x00 selects DegreesC.
                    // The WidestLimits input type goes with it to MapFromArray.
                    MapFromArray(value, ((value[theMapping.Offset] & 0x01) == 0x01) ? TCLoggerTemperatureUnits.DegreesF : TCLoggerTemperatureUnits.DegreesC, ThermoCoupleInputType.WidestLimits);
                }
            }
        }

        [Category("Input 1")]
        [Mapping(00)]
        [Description("The live reading for input 1")]
        public TCLoggerTemperature Input1LiveReading { get; private set; }

        [Category("Input 2")]
        [Mapping(02)]
        [Description("The live reading for input 2")]
        public TCLoggerTemperature Input2LiveReading { get; private set; }

        [Category("CJC")]
        [Mapping(04)]
        [Description("The live reading for the CJC")]
        public TCLoggerTemperature LiveCJC { get; private set; }

        /// <summary>
        /// A BitWiseA mapping on bit 0 of byte 6, the same bit the constructor tests.
        /// </summary>
        [Category("Units")]
        [Mapping(06, 00, MappingAttribute.MappingMode.BitWiseA)]
        [Description("The temperature units to apply")]
        public TCLoggerTemperatureUnits Units { get; private set; }

    }
}
