/*
 * Decodes and encodes packet 0x04, which carries a sensor's configuration flags, alarm limits,
 * alarm counts, saved readings, trim and trim date. The byte constructor checks the packet number,
 * then reads each field at the offsets named below. Each offset is added to the caller's start
 * offset, and tzOffset is handed to every saved reading. The field constructor builds a packet to
 * send, with zero alarm counts and no saved readings. GetBytes writes back only the configuration,
 * both limits, the trim and the trim date.
 */
using TORLANOR.ThermaDataLoggerMK1.Protocol.Types;
using System;
using System.Collections.Generic;

namespace TORLANOR.ThermaDataLoggerMK1.Protocol.Packets
{
    public class SensorInformationPacket : PacketBase
    {
        #region Parsing
        private static readonly int _packetNumberOffset = 0;
        private static readonly int _SensorConfigOffset = 1;
        private static readonly int _SensorHighLimitOffset = 2;
        private static readonly int _SensorLowLimitOffset = 4;
        private static readonly int _HighAlarmCountOffset = 6;
        private static readonly int _LowAlarmCountOffset = 10;
        private static readonly int _MaxReadingOffset = 14;
        private static readonly int _MinReadingOffset = 20;
        private static readonly int _LastReadingOffset = 26;
        private static readonly int _TrimSetAtOffset = 32;
        private static readonly int _TrimOffset = 34;
        private static readonly int _AvgReadingOffset = 35;
        private static readonly int _LoggingInProgress = 49;
        private static readonly int _SpareOffsetAt = 40;

        /// <summary>
        /// Describes the layout by offset, length and name for callers; the parsing below reads the
        /// offset fields directly and not this table.
        /// </summary>
        private static List<PacketMemberMetaInformation> _packetInformation = new List<PacketMemberMetaInformation>
        {
            new PacketMemberMetaInformation(_packetNumberOffset, 1, "Packet Number"),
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
        #endregion

        public SensorInformationPacket(byte[] source, int offset,TimeSpan tzOffset)
        {
            // A wrong first byte throws before any field is read, so no partly filled packet is
            // produced.
            if (source[offset + _packetNumberOffset] != SensorInformationPacket.PacketNo)
            { throw new ArgumentOutOfRangeException("source", "Packet ID is not " + SensorInformationPacket.PacketNo); }

            // The byte is cast as is, so any bit pattern, including undefined bits, is kept in the
            // flags value.
            SensorConfiguration = (SensorConfig)source[offset + _SensorConfigOffset];
            SensorHighLimit = new Temperature(source, offset + _SensorHighLimitOffset);
            SensorLowLimit = new Temperature(source, offset + _SensorLowLimitOffset);
            // Each count is four bytes, read by BitConverter in the host's byte order.
            HighAlarmCount = BitConverter.ToUInt32(source, offset + _HighAlarmCountOffset);
            LowAlarmCount = BitConverter.ToUInt32(source, offset + _LowAlarmCountOffset);
            // Each saved reading starts six bytes after the one before it and also receives
            // tzOffset.
            MaxReading = new SavedReading(source, offset + _MaxReadingOffset,tzOffset);
            MinReading = new SavedReading(source, offset + _MinReadingOffset,tzOffset);
            LastReading = new SavedReading(source, offset + _LastReadingOffset,tzOffset);            
            SensorTrim = new ThermaDataLiteTrim(source, offset + _TrimOffset);
            // The trim date is read through a byte-array extension method at offset 32, just
            // before the trim byte at 34.
            TrimSetAt = source.GetDateFromArray(offset + _TrimSetAtOffset);
            AverageReading = new Temperature(source, offset + _AvgReadingOffset);
        }

        /// <summary>
        /// The alarm counts, saved readings and default average set here are not written by
        /// GetBytes.
        /// </summary>
        public SensorInformationPacket(SensorConfig sensorConfiguration, Temperature SensorHighLimit, Temperature SensorLowLimit, TimeSpan logAlarmDelay, ThermaDataLiteTrim SensorTrim, UtcDateTimeOrNotSpecified TrimSetAt)
        {
            this.SensorConfiguration = sensorConfiguration;
            this.SensorHighLimit = SensorHighLimit;
            this.SensorLowLimit = SensorLowLimit;
            this.HighAlarmCount = 0;
            this.LowAlarmCount = 0;
            MaxReading = null;
            MinReading = null;
            LastReading = null;
            this.SensorTrim = SensorTrim;
            this.TrimSetAt = TrimSetAt;
            this.AverageReading = new Temperature();
        }

        #region Flags and things
        /// <summary>
        /// The values combine as bits: DisplayUnitsAsF with HighAlarmEnabled gives 0x03. The names
        /// after LowAlarmEnabled are aliases of the first three bits.
        /// </summary>
        [Flags]
        public enum SensorConfig : int
        {
            None = 0x00,
            DisplayUnitsAsF = 0x01,
            HighAlarmEnabled = 0x02,
            LowAlarmEnabled = 0x04,
            Sc_Ft = DisplayUnitsAsF,
            Instrumentinfahrenheit = DisplayUnitsAsF,
            UnitsInOperatorDisplayFahrenheit = DisplayUnitsAsF,
            TemperatureReadingsAreBeingWrittenInDegreesF = DisplayUnitsAsF,
            Highlimitalarmactive = HighAlarmEnabled,
            Lowlimitalarmactive = LowAlarmEnabled
        }
        #endregion

        #region Properties and Stuff
        public Temperature AverageReading { get; set; }
        public UtcDateTimeOrNotSpecified TrimSetAt { get; set; }
        public uint HighAlarmCount { get; set; }
        public uint LowAlarmCount { get; set; }
        public Temperature SensorHighLimit { get; set; }
        public Temperature SensorLowLimit { get; set; }
        public ThermaDataLiteTrim SensorTrim { get; set; }
        public SavedReading MaxReading { get; set; }
        public SavedReading MinReading { get; set; }
        public SavedReading LastReading { get; set; }
        public SensorConfig SensorConfiguration { get; set; }
        #endregion
        /// <summary>
        /// This is the same value that GetBytes writes as a literal and that the byte constructor
        /// checks.
        /// </summary>
        public static int PacketNo => 0x04;
        public static List<PacketMemberMetaInformation> PacketInformation => _packetInformation;

        public override byte[] GetBytes()
        {
            // The 63-byte buffer starts zeroed, and bytes not written below stay zero.
            byte[] ret = new byte[63];
            ret[_packetNumberOffset] = 0x04;
            // Bytes 1 to 16 are filled with 0xDE first. The writes that follow replace bytes 1 to
            // 5, so bytes 6 to 16 keep the fill.
            for (int i = 1; i < 1 + 16; i++) { ret[i] = 0xDE; }
            // The cast keeps only the low eight bits of the int-backed flags, which covers the
            // defined bits 0x01 to 0x04.
            ret[_SensorConfigOffset] = (byte)SensorConfiguration;
            // Only the first two bytes of each limit's ToBytes result are copied, and one byte of
            // the trim's, matching the lengths in the table.
            Array.Copy(this.SensorHighLimit.ToBytes(), 0, ret, _SensorHighLimitOffset, 2);
            Array.Copy(this.SensorLowLimit.ToBytes(), 0, ret, _SensorLowLimitOffset, 2);
            Array.Copy(this.SensorTrim.ToBytes(), 0, ret, _TrimOffset, 1);
            // The trim date goes through the shared helper at offset 32.
            PacketCommonExtensions.SetDateToArray(ret, _TrimSetAtOffset, TrimSetAt);
            return ret;
        }
    }

}
