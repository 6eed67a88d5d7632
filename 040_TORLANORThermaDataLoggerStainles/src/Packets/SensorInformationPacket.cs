/*
 * Maps sensor information packet number 4 to and from a byte layout. A static constructor chains
 * the field offsets once. The byte-array constructor decodes each field at those offsets, and
 * GetBytes encodes the configurable fields back into a 63-byte array. The second constructor
 * builds a packet from settings alone, with zero alarm counts and no readings. PacketInformation
 * exposes the same offsets, lengths and labels as metadata.
 */
using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types;
using System;
using System.Collections.Generic;

namespace TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Packets {
    public class SensorInformationPacket : PacketBase {
        #region Private Fields

        /// <summary>
        /// Offsets are relative to the packet start and are added to the caller's offset when
        /// decoding; all are set once in the static constructor.
        /// </summary>
        private static readonly int _packetNumberOffset;
        private static readonly int _SensorConfigOffset;
        private static readonly int _SensorHighLimitOffset;
        private static readonly int _SensorLowLimitOffset;
        private static readonly int _HighAlarmCountOffset;
        private static readonly int _LowAlarmCountOffset;
        private static readonly int _MaxReadingOffset;
        private static readonly int _MinReadingOffset;
        private static readonly int _LastReadingOffset;
        private static readonly int _TrimSetAtOffset;
        private static readonly int _TrimOffset;
        private static readonly int _AvgReadingOffset;
        private static readonly int _LoggingInProgress;
        private static readonly int _SpareOffsetAt;
        private static List<PacketMemberMetaInformation> _packetInformation;

        #endregion Private Fields

        #region Static Constructors

        /// <summary>
        /// Each offset is the previous one plus that field's width, giving Config 1, High Limit 2,
        /// Low Limit 4, alarm counts 6 and 10, Max/Min/Last readings 14, 20 and 26, Trim Set At 32,
        /// Trim 34 and Average 35, so changing one width shifts every later field.
        /// </summary>
        static SensorInformationPacket() {
            _packetNumberOffset = 0;
            _SensorConfigOffset = _packetNumberOffset + 1;
            _SensorHighLimitOffset = _SensorConfigOffset + 1;
            _SensorLowLimitOffset = _SensorHighLimitOffset + 2;
            _HighAlarmCountOffset = _SensorLowLimitOffset + 2;
            _LowAlarmCountOffset = _HighAlarmCountOffset + 4;
            _MaxReadingOffset = _LowAlarmCountOffset + 4;
            _MinReadingOffset = _MaxReadingOffset + 6;
            _LastReadingOffset = _MinReadingOffset + 6;
            _TrimSetAtOffset = _LastReadingOffset + 6;
            _TrimOffset = _TrimSetAtOffset + 2;
            _AvgReadingOffset = _TrimOffset + 1;

            // These two are fixed positions rather than chained, so they do not move when earlier
            // widths change.
            _LoggingInProgress = 49;
            _SpareOffsetAt = 40;

            // Entries follow field order except Trim, which is listed before Trim Set At although
            // it sits after it, at 34.
            _packetInformation = new List<PacketMemberMetaInformation>() {
                new PacketMemberMetaInformation(_packetNumberOffset,1, "Packet Number"),
                new PacketMemberMetaInformation(_SensorConfigOffset, 1, "Sensor Config"),
                new PacketMemberMetaInformation(_SensorHighLimitOffset, 2, "Sensor High Limit"),
                new PacketMemberMetaInformation(_SensorLowLimitOffset, 2, "Sensor Low Limit"),
                new PacketMemberMetaInformation(_HighAlarmCountOffset, 4, "High Alarm Count"),
                new PacketMemberMetaInformation(_LowAlarmCountOffset, 4, "Low Alarm Count"),
                new PacketMemberMetaInformation(_MaxReadingOffset, 6, "Max Reading"),
                new PacketMemberMetaInformation(_MinReadingOffset, 6, "Min Reading"),
                new PacketMemberMetaInformation(_LastReadingOffset, 6, "Last Reading"),
                new PacketMemberMetaInformation(_TrimOffset, 1, "Trim"),
                new PacketMemberMetaInformation(_TrimSetAtOffset, 2, "Trim Set At"),
                new PacketMemberMetaInformation(_AvgReadingOffset, 2, "Average Reading"),
                new PacketMemberMetaInformation(_SpareOffsetAt, 28, "Spare")
            };

        }

        #endregion Static Constructors

        #region Public Properties

        public Temperature AverageReading { get; set; }
        public UtcDateTimeOrNotSpecified TrimSetAt { get; set; }
        public uint HighAlarmCount { get; set; }
        public uint LowAlarmCount { get; set; }
        public LimitTemperature SensorHighLimit { get; set; }
        public LimitTemperature SensorLowLimit { get; set; }
        public ThermaDataLiteTrim SensorTrim { get; set; }
        public SavedReading MaxReading { get; set; }
        public SavedReading MinReading { get; set; }
        public SavedReading LastReading { get; set; }
        public SensorConfig SensorConfiguration { get; set; }

        #endregion Public Properties

        #region Public Constructors

        /// <summary>
        /// Decodes from source starting at offset, and tzOffset is passed only to the three saved
        /// readings. The first byte must equal PacketNo, otherwise ArgumentOutOfRangeException is
        /// thrown before any field is read.
        /// </summary>
        public SensorInformationPacket(byte[] source, int offset, TimeSpan tzOffset) {
            if(source[offset + _packetNumberOffset] != PacketNo) {
                throw new ArgumentOutOfRangeException("source", "Packet ID is not " + PacketNo.ToString());
            }

            SensorConfiguration = (SensorConfig)source[offset + _SensorConfigOffset];
            SensorHighLimit = new LimitTemperature(source, offset + _SensorHighLimitOffset);
            SensorLowLimit = new LimitTemperature(source, offset + _SensorLowLimitOffset);
            // BitConverter reads the four bytes in the running machine's byte order.
            HighAlarmCount = BitConverter.ToUInt32(source, offset + _HighAlarmCountOffset);
            LowAlarmCount = BitConverter.ToUInt32(source, offset + _LowAlarmCountOffset);
            MaxReading = new SavedReading(source, offset + _MaxReadingOffset, tzOffset);
            MinReading = new SavedReading(source, offset + _MinReadingOffset, tzOffset);
            LastReading = new SavedReading(source, offset + _LastReadingOffset, tzOffset);
            SensorTrim = new ThermaDataLiteTrim(source, offset + _TrimOffset);
            TrimSetAt = PacketCommonExtensions.GetDateFromArray(source, offset + _TrimSetAtOffset);
            AverageReading = new Temperature(source, offset + _AvgReadingOffset);
        }

        /// <summary>
        /// Builds a packet from configuration values only: alarm counts start at zero, the three
        /// readings are null and the average is a default Temperature, so those must be replaced
        /// before their members are read.
        /// </summary>
        public SensorInformationPacket(SensorConfig sensorConfiguration, LimitTemperature SensorHighLimit, LimitTemperature SensorLowLimit, TimeSpan logAlarmDelay, ThermaDataLiteTrim SensorTrim, UtcDateTimeOrNotSpecified TrimSetAt) {
            SensorConfiguration = sensorConfiguration;
            // The parameters share the property names, so this. is needed; without it each value
            // would be assigned to itself.
            this.SensorHighLimit = SensorHighLimit;
            this.SensorLowLimit = SensorLowLimit;
            HighAlarmCount = 0;
            LowAlarmCount = 0;
            MaxReading = null;
            MinReading = null;
            LastReading = null;
            this.SensorTrim = SensorTrim;
            this.TrimSetAt = TrimSetAt;
            AverageReading = new Temperature();
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// new hides a base member of the same name, so code must go through
        /// SensorInformationPacket to get 4, the value the decoding constructor checks.
        /// </summary>
        new public static int PacketNo { get { return 4; } }
        new public static List<PacketMemberMetaInformation> PacketInformation { get { return _packetInformation; } }
        /// <summary>
        /// Writes only the settable configuration fields into a 63-byte array (17 + 46); the alarm
        /// counts, readings and average are not encoded.
        /// </summary>
        public override byte[] GetBytes() {
            byte[] values = new byte[17+46];
            values[_packetNumberOffset] = 4;
            // Bytes 1–16 are preset to 0xDE. Config and both limits then overwrite bytes 1–5, so
            // bytes 6–16 keep that value in the output.
            for(int i = 1; i < 17; i++) {
                values[i] = 0xDE;
            }
            values[_SensorConfigOffset] = (byte)SensorConfiguration;
            Array.Copy(SensorHighLimit.ToBytes(), 0, values, _SensorHighLimitOffset,2);
            Array.Copy(SensorLowLimit.ToBytes(), 0, values, _SensorLowLimitOffset, 2);
            // Only the first byte of the trim's encoding is copied, matching its 1-byte field.
            Array.Copy(SensorTrim.ToBytes(), 0, values, _TrimOffset, 1);
            values.SetDateToArray(_TrimSetAtOffset, TrimSetAt);
            return values;
        }

        #endregion Public Methods
    }
}
