/*
 * Decodes a fixed 1023-byte packet of saved logger readings and gives access to each reading by
 * index. The constructor checks the length, picks the temperature unit from a flag bit, and lets
 * the base class's MapFromArray fill the attributed properties. ReadingValue and ReadingDate then
 * decode 8-byte records from SavedItemsSource on demand, bounded by NumberOfReadingsInPacket.
 */
using System;
using System.ComponentModel;

namespace TORLANOR.ThermaDataLogger.Thermocouple
{
    public class SavedReadingsPacket : TCLoggerPacketBase
    {
        public SavedReadingsPacket(byte[] value)
            : base(1023)
        {
            // Any other length throws before the base class maps anything.
            if(value.Length != 1023)
            {
                throw new ArgumentException("The array of byte passed into this was not 1023 bytes in length", "value");
            }

            NumberOfBytesInArray = value.Length;

            // Bit 0 of byte 3 picks the unit, so 0x05 there gives DegreesF and 0x04 gives
            // DegreesC; it is read here, before mapping, because MapFromArray takes the unit as an
            // argument.
            MapFromArray(value, (value[3] & 0x1) == 1 ? TCLoggerTemperatureUnits.DegreesF : TCLoggerTemperatureUnits.DegreesC, ThermoCoupleInputType.WidestLimits);
        }

        [Mapping(0)]
        [Category("Common"), Description("The number of readings in the packet")]
        [ReadOnly(true)]
        public byte NumberOfReadingsInPacket { get; private set; }

        [Mapping(1)]
        [Category("Common"), Description("The index of the first reading in the packet")]
        [ReadOnly(true)]
        public UInt16 IndexOfFirstReadingInPacket { get; private set; }

        [Mapping(3, 0, 2, 1)]
        [Category("Common"), Description("The temperature units in use")]
        [ReadOnly(true)]
        public TCLoggerTemperatureUnits UnitsInPacket { get; private set; }

        [Mapping(4, 1016)]
        public byte[] SavedItemsSource { get; private set; }        

        public TCLoggerTemperature ReadingValue(int index)
        {
            // Only the upper bound against NumberOfReadingsInPacket is checked here.
            if(index >= NumberOfReadingsInPacket) 
                throw new ArgumentOutOfRangeException();

            TCLoggerTemperature temp = new TCLoggerTemperature(UnitsInPacket, ThermoCoupleInputType.WidestLimits);

            // Each record is 8 bytes with the temperature at byte 6, so index 3 reads from 3 * 8 +
            // 6 = 30.
            int offset = index * 8 + 6;                        
            ((IManualSerialization)temp).FromBytes(SavedItemsSource, offset);

            return temp;
        }

        public DateTime? ReadingDate(int index)
        {
            if (index >= NumberOfReadingsInPacket)
                throw new ArgumentOutOfRangeException();

            DateTime? returnValue = null;
            
            // The date fills the record's first six bytes, each passed through FromBCD: month at
            // +0, day at +1, two-digit year at +2 (added to 2000), then hour, minute and second.
            int offset = index * 8;

            // Month and year bytes that are both 0xFF mean no date, so null is returned without
            // decoding.
            if (SavedItemsSource[offset + 2] == 0xFF &&
                SavedItemsSource[offset] == 0xFF)
            {
                return null;
            }
            try
            {
                returnValue = new DateTime(2000 + SavedItemsSource[offset + 2].FromBCD(),
                                           SavedItemsSource[offset].FromBCD(),
                                           SavedItemsSource[offset + 1].FromBCD(),
                                           SavedItemsSource[offset + 3].FromBCD(),
                                           SavedItemsSource[offset + 4].FromBCD(),
                                           SavedItemsSource[offset + 5].FromBCD());
            }
            catch
            {
                // Any failure, such as a decoded month of 13, ends here: the raw undecoded bytes
                // are logged if a logger exists, and null is returned.
                if (LogManager.ErrorLogger != null)
                {
                    LogManager.ErrorLogger.Error(String.Format("Unable to map the following value to ReadingDate {0}/{1}/20{2} {3}:{4}:{5}", SavedItemsSource[offset + 1],
                                                                                                                     SavedItemsSource[offset],
                                                                                                                     SavedItemsSource[offset + 2],
                                                                                                                     SavedItemsSource[offset + 3],
                                                                                                                     SavedItemsSource[offset + 4],
                                                                                                                     SavedItemsSource[offset + 5]),
                                                                                                                     "ReadingDate");
                }
            }

            return returnValue;
        }
    }

    /// <summary>
    /// Uses the same 8-byte record layout that ReadingDate and ReadingValue compute by hand: the
    /// date at offset 0 and the temperature at offset 6.
    /// </summary>
    public class InnerSavedItem
    {
        [Mapping(0, MappingAttribute.MappingMode.DateFormatShortArm, MappingAttribute.FailureMode.SetAsNull)]
        public TCLoggerDate DateOfReading { get; set; }

        [Mapping(6)]
        public TCLoggerTemperature Temperature { get; set; }
    }

}
