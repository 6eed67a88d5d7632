/*
 * Reads and writes the instrument configuration record: packet number 1, manufacturer, serial
 * number, a 32-byte name, three timestamps, a reading count, product code and battery level. The
 * static constructor fixes each field offset once and lists them in PacketInformation. The
 * byte-array constructor checks the packet number, then decodes each field at offset plus its
 * field offset, tracing and carrying on when the serial number or product code cannot be built.
 * GetBytes writes only the packet number and the name, filling every other byte with 0xDE.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using TORLANOR.ThermaDataLoggerMK1.Protocol.Types;

namespace TORLANOR.ThermaDataLoggerMK1.Protocol.Packets
{
    /// <summary>
    ///     The Instrument Configuration Packet
    /// </summary>
    public class InstrumentConfigurationPacket : PacketBase
    {
        /// <summary>
        /// Backing field for InstrumentName; it is assigned only through the setter, so it never
        /// holds more than 32 characters.
        /// </summary>
        private string _instrumentName;
        private static int _packetNumberOffset;
        private static int _ManufacturerOffset;
        private static int _shortSpareOffset;
        private static int _SerialNumberOffset;
        private static int _InstrumentNameOffset;
        private static int _FirstReadingOffset;
        private static int _LastReadingOffset;
        private static int _ReadingsInMemoryOffset;
        private static int _RecordingStartedAtOffset;
        private static int _ProductCodeOffset;
        private static int _BatteryLevelOffset;
        private static int _SpareOffset;
        private static List<PacketMemberMetaInformation> _packetInformation;

        /// <summary>
        /// Offsets chain from the previous field plus its length: manufacturer 1, spare 2, serial
        /// number 4, name 8, first reading 40, last reading 44, readings in memory 48, recording
        /// start 52, product code 56, battery level 62 and spare 63.
        /// </summary>
        static InstrumentConfigurationPacket()
        {
            _packetNumberOffset = 0;
            _ManufacturerOffset = _packetNumberOffset + 1;
            _shortSpareOffset = _ManufacturerOffset + 1;
            _SerialNumberOffset = _shortSpareOffset + 2;
            _InstrumentNameOffset = _SerialNumberOffset + 4;
            _FirstReadingOffset = _InstrumentNameOffset + 32;
            _LastReadingOffset = _FirstReadingOffset + 4;
            _ReadingsInMemoryOffset = _LastReadingOffset + 4;
            _RecordingStartedAtOffset = _ReadingsInMemoryOffset + 4;
            _ProductCodeOffset = _RecordingStartedAtOffset + 4;
            _BatteryLevelOffset = _ProductCodeOffset + 6;
            _SpareOffset = _BatteryLevelOffset + 1;

            // Entries are not in offset order: Product Code (offset 56) is listed before First
            // Reading (offset 40), so code that needs the byte layout in order has to sort by
            // offset.
            _packetInformation = new List<PacketMemberMetaInformation>
            {
               new PacketMemberMetaInformation(_packetNumberOffset, 1, "Packet Number"),
               new PacketMemberMetaInformation(_ManufacturerOffset, 1, "Manufacturer"),
               new PacketMemberMetaInformation(_shortSpareOffset, 2, "Spare"),
               new PacketMemberMetaInformation(_SerialNumberOffset, 4, "SerialNumber"),
               new PacketMemberMetaInformation(_InstrumentNameOffset, 32, "Instrument Name"),
               new PacketMemberMetaInformation(_ProductCodeOffset, 6, "Product Code"),
               new PacketMemberMetaInformation(_FirstReadingOffset, 4, "First Reading"),
               new PacketMemberMetaInformation(_LastReadingOffset, 4, "Last Reading"),
               new PacketMemberMetaInformation(_ReadingsInMemoryOffset, 4, "Readings in Memory"),
               new PacketMemberMetaInformation(_RecordingStartedAtOffset, 4, "Recording Started At"),
               new PacketMemberMetaInformation(_BatteryLevelOffset, 1, "Battery Level"),
               new PacketMemberMetaInformation(_SpareOffset, 1, "Spare")
           };
        }

        /// <summary>
        /// Every field is read relative to offset, so source must reach at least offset + 63 for
        /// the battery level byte; timestamps are decoded with the caller's tzOffset.
        /// </summary>
        public InstrumentConfigurationPacket(byte[] source, int offset, TimeSpan tzOffset)
        {
            
            if (source[offset + _packetNumberOffset] != InstrumentConfigurationPacket.PacketNo)
            {
                throw new ArgumentOutOfRangeException("source", "Packet ID is not " + InstrumentConfigurationPacket.PacketNo);
            }

            // Any exception while building the serial number is written to the trace and
            // swallowed, leaving SerialNumber at its default value so the rest of the packet is
            // still decoded.
            try
            {
                SerialNumber = new SerialNumber(source, offset + _SerialNumberOffset);
            }
            catch
            {
                System.Diagnostics.Trace.WriteLine("InstrumentConfigurationPacket Constructor :: Serial Number not valid");
            }

            // Same pattern for the product code: on any exception, ProductCode keeps its default
            // value.
            try
            {
                ProductCode = new TORLANORProductCode(source, offset + _ProductCodeOffset);
            }
            catch
            {
                System.Diagnostics.Trace.WriteLine("InstrumentConfigurationPacket Constructor :: Product Code not valid");
            }

            // The cast accepts any byte, including values with no named member in
            // InstrumentManufacturerEnum.
            Manufacturer = (InstrumentManufacturerEnum) source[offset + _ManufacturerOffset];

            var buffer = new byte[32];
            Array.Copy(source, offset + _InstrumentNameOffset, buffer, 0, 32);
            for (var i = 0; i < 32; i++)
            {
                // 222 is 0xDE, the filler GetBytes uses; turning it into zero lets the Trim below
                // drop it, so "Fridge" followed by 26 bytes of 0xDE decodes to "Fridge".
                if (buffer[i] == 222)
                {
                    // This is an 'unused' area, so replace with zero bytes
                    buffer[i] = 0;
                }
            }

            // Code page 1252 maps each byte to one character; only leading and trailing NULs are
            // trimmed, so a zero byte inside the name stays in the string.
            InstrumentName = Encoding.GetEncoding(1252).GetString(buffer, 0, 32).Trim(new [] {'\0'});
            FirstReading = source.GetDateTimeFromArray(offset + _FirstReadingOffset, tzOffset);
            LastReading = source.GetDateTimeFromArray(offset + _LastReadingOffset, tzOffset);

            NumberOfReadingsInMemory = BitConverter.ToUInt32(source, offset + _ReadingsInMemoryOffset);
            RecordingsStartedAt = source.GetDateTimeFromArray(offset + _RecordingStartedAtOffset, tzOffset);
            BatteryLevel = source[offset + _BatteryLevelOffset];
        }

        /// <summary>
        /// Sets only BatteryLevel, FirstReading and InstrumentName, leaving every other property at
        /// its default. bl is cast to byte without a range check, so 260 becomes 4, and the name
        /// goes through the setter.
        /// </summary>
        public InstrumentConfigurationPacket(int bl, UtcDateTimeOrNotSpecified offset, string testInstrument)
        {
            BatteryLevel = (byte) bl;
            FirstReading = offset;
            InstrumentName = testInstrument;
        }

        /// <summary>
        /// Hides PacketBase.PacketNo; static members are not virtual, so callers must name
        /// InstrumentConfigurationPacket.PacketNo to get 1.
        /// </summary>
        public new static int PacketNo
        {
            get { return 0x01; }
        }

        /// <summary>
        /// The Instrument manufacturer
        /// </summary>
        [Description("The Instrument manufacturer")]
        public InstrumentManufacturerEnum Manufacturer { get; private set; }

        /// <summary>
        /// The Instrument product code
        /// </summary>
        [Description("The Instrument product code")]
        public TORLANORProductCode ProductCode { get; private set; }

        /// <summary>
        /// The product serial number
        /// </summary>
        [Description("The product serial number")]
        public SerialNumber SerialNumber { get; private set; }

        /// <summary>
        /// The instruments user-assigned name
        /// </summary>
        [Description("The instruments user-assigned name")]
        public string InstrumentName
        {
            get { return _instrumentName; }
            set
            {
                // A null value throws NullReferenceException here. The limit matches the 32-byte
                // name field, and because code page 1252 encodes one byte per character, 32
                // characters fit.
                if (value.Length > 32)
                {
                    throw new ArgumentOutOfRangeException("value", "Can only be 32 characters in length");
                }
                _instrumentName = value;
            }
        }

        /// <summary>
        /// The Date/Time of the first reading in memory
        /// </summary>
        [ReadOnly(true)]
        [Description("The Date/Time of the first reading in memory")]
        public UtcDateTimeOrNotSpecified FirstReading { get; private set; }

        /// <summary>
        /// The Date/Time of the last reading in memory
        /// </summary>
        [ReadOnly(true)]
        [Description("The Date/Time of the last reading in memory")]
        public UtcDateTimeOrNotSpecified LastReading { get; private set; }

        /// <summary>
        /// The Battery Level
        /// </summary>
        [Description("The Battery Level")]
        public byte BatteryLevel { get; private set; }

        /// <summary>
        /// The Battery Level Percentage
        /// </summary>
        [Description("The Battery Level Percentage")]
        public decimal BatteryLevelPercentage
        {
            get
            {
                // Only levels 3 to 7 have their own percentages; every other byte, including 0, 1,
                // 2 and anything above 7, reads as 5, so a level of 8 reports 5 percent.
                switch (BatteryLevel)
                {
                    case 7:
                        return 100;
                    case 6:
                        return 75;
                    case 5:
                        return 50;
                    case 4:
                        return 30;
                    case 3:
                        return 15;
                    default:
                        return 5;
                }            
            }
        }

        /// <summary>
        /// The number of readings in memory
        /// </summary>
        [Description("The number of readings in memory")]
        public UInt32 NumberOfReadingsInMemory { get; private set; }

        /// <summary>
        /// The date/time the recordings started at
        /// </summary>
        [Description("The date/time the recordings started at")]
        [ReadOnly(true)]
        public UtcDateTimeOrNotSpecified RecordingsStartedAt { get; private set; }

        public static List<PacketMemberMetaInformation> PacketInformation
        {
            get
            {
                return _packetInformation;
            }
        }

        /// <summary>
        ///     Return the current state of the packet instance in binary form, suitable for sending to the instrument
        /// </summary>
        /// <returns>The content of the packet as a binary array</returns>
        public override byte[] GetBytes()
        {
            // The buffer is 61 bytes. Manufacturer, serial number, timestamps, product code and
            // battery level are not written from this instance; they keep the 0xDE filler.
            var retVal = new byte[61];
            retVal[_packetNumberOffset] = (byte) PacketNo;
            // Fill the rest of the structure with 0xDE by default
            for (var i = 1; i < 61; i++)
            {
                retVal[i] = 0xDE;
            }

            // Zero fill the instrument name field
            for (var i = 0; i < 32; i++)
            {
                // Zeroing the name field first pads a short name with NULs, which the byte-array
                // constructor trims away.
                retVal[i + _InstrumentNameOffset] = 0;
            }
            // get the instrument name, and copy it into the return byte-array
            var buffer = Encoding.GetEncoding(1252).GetBytes(InstrumentName);
            // The cap keeps the copy inside the 32-byte field; given the setter's limit and a
            // one-byte-per-character code page, it does not trigger.
            var copyLen = buffer.Length;
            if (copyLen > 32)
            {
                copyLen = 32;
            }
            // Copies starting at offset 8; a 6-character name fills bytes 8 to 13 and leaves 14 to
            // 39 as zero.
            Array.Copy(buffer, 0, retVal, _InstrumentNameOffset, copyLen);

            // that's it!
            return retVal;
        }
    }
}
