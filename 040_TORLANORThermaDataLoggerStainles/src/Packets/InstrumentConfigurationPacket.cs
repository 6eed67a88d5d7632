using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;

namespace TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Packets
{
    /// <summary>
    /// Defines a packet that describes the configuration of an instrument
    /// </summary>
    [SuppressMessage("Usage", "CA2227: CA2227", Justification = "Property may be set multiple times, is not just a set of values")]
    public class InstrumentConfigurationPacket : PacketBase
    {
        private string _instrumentName;

        private static List<PacketMemberMetaInformation> _packetInformation;
        private static readonly int _packetNumberOffset;
        private static readonly int _ManufacturerOffset;
        private static readonly int _InstrumentStatusOffset;
        private static readonly int _shortSpareOffset;
        private static readonly int _SerialNumberOffset;
        private static readonly int _InstrumentNameOffset;
        private static readonly int _FirstReadingOffset;
        private static readonly int _LastReadingOffset;

        private static readonly int _ReadingsInMemoryOffset;
        private static readonly int _RecordingStartedAtOffset;
        private static readonly int _ProductCodeOffset;
        private static readonly int _BatteryLevelOffset;
        private static readonly int _SpareOffset;

        static InstrumentConfigurationPacket()
        {
            _packetNumberOffset = 0;
            _ManufacturerOffset = 1;
            _InstrumentStatusOffset = 2;
            _shortSpareOffset = 3;
            _SerialNumberOffset = 4;
            _InstrumentNameOffset = 8;
            _FirstReadingOffset = 40;
            _LastReadingOffset = 44;

            _ReadingsInMemoryOffset = 48;
            _RecordingStartedAtOffset = 52;
            _ProductCodeOffset = 56;
            _BatteryLevelOffset = 62;
            _SpareOffset = 63;

            // Entries are not in offset order; product code at 56 sits between name and readings.
            // Battery at 62 and spare at 63 fall past the 61 bytes GetBytes writes.
            _packetInformation = new List<PacketMemberMetaInformation>
            {
                new PacketMemberMetaInformation(_packetNumberOffset, 1, "Packet Number"),     // 0 - P
                new PacketMemberMetaInformation(_ManufacturerOffset, 1, "Manufacturer"),      // 1 - M    - Manufacturer
                new PacketMemberMetaInformation(_InstrumentStatusOffset, 1, "Instrument Status"),// 2 - S   - Instrument status   Recording / Not Recording / Asleep
                new PacketMemberMetaInformation(_shortSpareOffset, 1, "Spare"),               // 3 - !
                new PacketMemberMetaInformation(_SerialNumberOffset, 4, "SerialNumber"),      // 4:7    - Serial Number      e.g. TORLANOR0001
                new PacketMemberMetaInformation(_InstrumentNameOffset, 32, "Instrument Name"),   // 8:39   - Instrument Name
                new PacketMemberMetaInformation(_ProductCodeOffset, 6, "Product Code"),       

                new PacketMemberMetaInformation(_FirstReadingOffset, 4, "First Reading"),     // 40 - First Reading
                new PacketMemberMetaInformation(_LastReadingOffset, 4, "Last Reading"),       // 44 - Last Reading
                new PacketMemberMetaInformation(_ReadingsInMemoryOffset, 4, "Readings in Memory"),// 48 - Readings in Memory   32 bit integer

                new PacketMemberMetaInformation(_RecordingStartedAtOffset, 4, "Recording Started At"), 
                new PacketMemberMetaInformation(_BatteryLevelOffset, 1, "Battery Level"),
                new PacketMemberMetaInformation(_SpareOffset, 1, "Spare")
            };
        }

        /// <summary>
        /// Creates an instance from the source provided at the offset provided
        /// </summary>
        /// <param name="source">The bytes containing the source data for this packet type</param>
        /// <param name="offset">The offset into the source array for where the data for this packet starts</param>
        /// <param name="tzOffset">Describes the time zone offset applied to the dates read</param>
        public InstrumentConfigurationPacket(byte[] source, int offset, TimeSpan tzOffset)
        {
            if (source[offset + _packetNumberOffset] != PacketNo)
            {
                throw new ArgumentOutOfRangeException(nameof(source), "Packet ID is not " + PacketNo);
            }

            // An unreadable serial number is only traced, so SerialNumber is left null and
            // construction carries on.
            try
            {
                this.SerialNumber = new SerialNumber(source, offset + _SerialNumberOffset);
            }
            catch
            {
                Trace.WriteLine("InstrumentConfigurationPacket Constructor :: Serial Number not valid");
            }

            // As with the serial number, a bad product code leaves ProductCode null and does not
            // stop construction.
            try
            {
                this.ProductCode = new TORLANORProductCode(source, offset + _ProductCodeOffset);
            }
            catch
            {
                Trace.WriteLine("InstrumentConfigurationPacket Constructor :: Product Code not valid");
            }

            this.Manufacturer = (InstrumentManufacturerEnum)source[offset + _ManufacturerOffset];

            // Get the instrument name
            byte[] nameBytes = new byte[32];
            Array.Copy(source, offset + _InstrumentNameOffset, nameBytes, 0, 32);
            for (int s = 0; s < 32; s++)
            {
                // 0xde is the filler byte that GetBytes also writes, so it is treated as an empty
                // character and trimmed below.
                if (nameBytes[s] == 0xde)
                {
                    nameBytes[s] = 0x00;
                }
            }

            this.LoggingStatus = (InstrumentLoggingStatus)source[offset + _InstrumentStatusOffset];
            // A status byte with no matching member becomes Unknown, so callers only ever see
            // defined values.
            if (!Enum.IsDefined(typeof(InstrumentLoggingStatus), this.LoggingStatus))
            {
                this.LoggingStatus = InstrumentLoggingStatus.Unknown;
            }

            // The setter counts characters, not bytes; the 32 bytes decode to at most 32
            // characters, so the check always passes here.
            this.InstrumentName = System.Text.Encoding.UTF8.GetString(nameBytes, 0, 32).Trim(new char[] { (char)0 });
            // All three timestamps take the same tzOffset passed in by the caller.
            this.FirstReading = source.GetDateTimeFromArray(offset + _FirstReadingOffset, tzOffset);
            this.LastReading = source.GetDateTimeFromArray(offset + _LastReadingOffset, tzOffset);
            // Host byte order, little-endian on .NET Framework.
            this.NumberOfReadingsInMemory = BitConverter.ToUInt32(source, offset + _ReadingsInMemoryOffset);
            this.RecordingsStartedAt = source.GetDateTimeFromArray(offset + _RecordingStartedAtOffset, tzOffset);
            this.BatteryLevel = source[offset + _BatteryLevelOffset];
        }

        /// <summary>
        /// Simple test constructor - for the simulator only!
        /// </summary>
        /// <param name="bl">The battery level</param>
        /// <param name="offset">The date/time of the first reading</param>
        /// <param name="testInstrument">The instrument name</param>
        public InstrumentConfigurationPacket(int bl, UtcDateTimeOrNotSpecified offset, string testInstrument)
        {
            // Only battery, first reading and name are set; every other property stays at its
            // default and the reference-type ones are null.
            this.BatteryLevel = (byte)bl;
            this.FirstReading = offset;
            this.InstrumentName = testInstrument;
        }

        /// <summary>
        /// Gets the battery level in a percentage
        /// </summary>
        /// <remarks>
        /// Note that this is not an accurate measurement and will still vary between instructments
        /// However, it does at least give a rough indicator of battery status
        /// </remarks>
        public decimal? BatteryLevelPercentage
        {
            get
            {
                // Bands: 6 gives 100, 5 gives 33, 0 to 4 give 5, any value from 7 upward gives 0.
                // The nullable return is never null here.
                switch(this.BatteryLevel)
                {
                    case 6:
                        return 100.0M;

                    case 5:
                        return 33.0M;

                    case 0:
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                        return 5.0M;

                    default:
                        return 0.0M;
                }
            }
        }

        /// <summary>
        /// Gets a packet number for this packet type
        /// </summary>
        public static int PacketNo
        {
            get => 0x01;
        }

        /// <summary>
        /// Gets a value indicating the instruments manufacturer
        /// </summary>
        [Description("The Instrument manufacturer")]
        public InstrumentManufacturerEnum Manufacturer { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the instrument this packet describes is currently logging
        /// </summary>
        [Description("The logging status of the instrument")]
        public InstrumentLoggingStatus LoggingStatus { get; private set; }

        /// <summary>
        /// Gets a value indicating the instruments product code
        /// </summary>
        [Description("The Instrument product code")]
        public TORLANORProductCode ProductCode { get; private set; }

        /// <summary>
        /// Gets a value indicating the serial number of the instrument
        /// </summary>
        [Description("The product serial number")]
        public SerialNumber SerialNumber { get; private set; }

        /// <summary>
        /// Gets or sets the name of the instrument
        /// </summary>
        [Description("The instruments user-assigned name")]
        public string InstrumentName 
        { 
            get => _instrumentName;
            set 
            {
                // Counts UTF-16 characters, but GetBytes counts UTF-8 bytes, so a name under 32
                // characters can still be cut when sent. A null value throws here.
                if (value.Length > 32)
                {
                    throw new ArgumentOutOfRangeException(nameof(value), "Can only be 32 characters in length");
                }

                _instrumentName = value;
            }
        }

        /// <summary>
        /// Gets a value describing the date/time of the first reading (of this metric) in memory
        /// </summary>
        [ReadOnly(true)]
        [Description("The Date/Time of the first reading in memory")]
        public UtcDateTimeOrNotSpecified FirstReading { get; private set; }

        /// <summary>
        /// Gets a value describing the date/time of the last reading (of this metric) in memory
        /// </summary>
        [ReadOnly(true)]
        [Description("The Date/Time of the last reading in memory")]
        public UtcDateTimeOrNotSpecified LastReading { get; private set; }

        /// <summary>
        /// Gets a value describing the battery level
        /// </summary>
        [Description("The Battery Level")]
        public byte BatteryLevel { get; private set; }

        /// <summary>
        /// Gets a value describing the number of readings in memory (of this metric)
        /// </summary>
        [Description("The number of readings in memory")]
        public uint NumberOfReadingsInMemory { get; private set; }

        /// <summary>
        /// Gets a value describing the date/time this instrument started recording at
        /// </summary>
        [Description("The date/time the recordings started at")]
        [ReadOnly(true)]
        public UtcDateTimeOrNotSpecified RecordingsStartedAt { get; private set; }

        /// <summary>
        /// Gets the layout information describing this packet type
        /// </summary>
        public static List<PacketMemberMetaInformation> PacketInformation 
        { 
            get => _packetInformation;
        }

        /// <summary>
        /// Gets this packet type as a byte array, ready for sending to an instrument
        /// </summary>
        /// <returns>The current packet in a byte array</returns>
        public override byte[] GetBytes()
        {
            // Only 61 bytes are sent, so the product code region (56 to 61) is cut short and
            // battery at 62 is left out.
            byte[] result = new byte[61];
            result[_packetNumberOffset] = (byte)PacketNo;
            // Every field except the packet number and name goes out as 0xde filler, which the
            // reading constructor treats as empty.
            for (int s = 1; s < 61; s++)
            {
                result[s] = 0xde;
            }

            // The name region is zeroed so unused name bytes read back as NULs and are trimmed
            // off, not turned into text.
            for(int s = 0; s < 32; s++)
            {
                result[s + _InstrumentNameOffset] = 0;
            }

            byte[] nameBytes = Encoding.UTF8.GetBytes(this.InstrumentName);
            int nameLen = nameBytes.Length;
            if (nameLen > 32)
            {
                nameLen = 32;
            }

            Array.Copy(nameBytes, 0, result, _InstrumentNameOffset, nameLen);
            return result;
        }
    }
}
