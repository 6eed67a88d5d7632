using System;
using System.Collections.Generic;
using System.ComponentModel;
using TORLANOR.ThermaDataLoggerMK1.Protocol.Types;

namespace TORLANOR.ThermaDataLoggerMK1.Protocol.Packets
{
    /// <summary>
    /// Instrument Logger Fixed Data 
    /// </summary>
    public class InstrumentLoggerInformationPacket : PacketBase
    {
        private static List<PacketMemberMetaInformation> _packetInformation;
        private static int _packetNumberOffset;
        private static int _StartModeOffset;
        private static int _StopModeOffset;
        private static int _StartAtTimeOffset;
        private static int _StopAtTimeOffset;
        private static int _StopAtNumberOfReadingsOffset;
        private static int _RecordingIntervalOffset;
        private static int _RealTimeClockOffset;
        private static int _DelayInSecondsOffst;
        private static int _StartTempOffset;
        private static int _TimeZoneOffsetOffset;
        private static int _SpareOffset;

        /// <summary>
        /// Offsets are cumulative. Stop mode takes 2 bytes here even though its metadata says 1.
        /// Worked layout: RTC at 20, start threshold at 28, time zone at 30, spare at 31.
        /// </summary>
        static InstrumentLoggerInformationPacket()
        {
            _packetNumberOffset = 0;
            _StartModeOffset = _packetNumberOffset + 1;
            _StopModeOffset = _StartModeOffset + 1;
            _StartAtTimeOffset = _StopModeOffset + 2;
            _StopAtTimeOffset = _StartAtTimeOffset + 4;
            _StopAtNumberOfReadingsOffset = _StopAtTimeOffset + 4;
            _RecordingIntervalOffset = _StopAtNumberOfReadingsOffset + 4;
            _RealTimeClockOffset = _RecordingIntervalOffset + 4;
            _DelayInSecondsOffst = _RealTimeClockOffset + 4;
            _StartTempOffset = _DelayInSecondsOffst + 4;
            _TimeZoneOffsetOffset = _StartTempOffset + 2;
            _SpareOffset = _TimeZoneOffsetOffset + 1;

            _packetInformation = new List<PacketMemberMetaInformation>
            {
                new PacketMemberMetaInformation(_packetNumberOffset, 1, "Packet Number"),
                new PacketMemberMetaInformation(_StartModeOffset, 1, "Start Mode"),
                new PacketMemberMetaInformation(_StopModeOffset, 1, "Stop Mode"),
                new PacketMemberMetaInformation(_StartAtTimeOffset, 4, "Start at time"),
                new PacketMemberMetaInformation(_StopAtTimeOffset, 4, "Stop at time"),
                new PacketMemberMetaInformation(_StopAtNumberOfReadingsOffset, 4, "Stop at number of readings"),
                new PacketMemberMetaInformation(_RecordingIntervalOffset, 4, "Recording Interval"),
                new PacketMemberMetaInformation(_RealTimeClockOffset, 4, "Real Time Clock"),
                new PacketMemberMetaInformation(_DelayInSecondsOffst, 4, "Delay in Seconds"),
                new PacketMemberMetaInformation(_StartTempOffset, 2, "Start at Threshold temperature"),
                new PacketMemberMetaInformation(_TimeZoneOffsetOffset, 1, "Time Zone Offset"),
                new PacketMemberMetaInformation(_SpareOffset, 32, "Spare")
            };
        }

        /// <summary>
        /// Builds default settings to send: start now, manual stop, all times set to now, no delay,
        /// time zone offset zero. StartThreshold is left null; if it is not set, GetBytes leaves
        /// its two bytes as zero.
        /// </summary>
        public InstrumentLoggerInformationPacket(TimeSpan recordingInterval)
        {
            Start_Mode = StartModeEnum.StartNow;
            Stop_Mode = StopModeEnum.Manual;
            StartAtTime = UtcDateTimeOrNotSpecified.UtcNow;
            StopAtTime = UtcDateTimeOrNotSpecified.UtcNow;
            StopAtNumberOfReadings = 0;
            RecordingInterval = recordingInterval;
            RealTimeClock = UtcDateTimeOrNotSpecified.UtcNow;
            Delay = TimeSpan.Zero;
            TimeZoneOffset = TimeSpan.Zero;
        }

        /// <summary>
        /// Parses a received logger information packet. Throws ArgumentOutOfRangeException if the
        /// first byte is not 0x03.
        /// </summary>
        public InstrumentLoggerInformationPacket(byte[] source, int offset)
        {
            if (source[offset + _packetNumberOffset] != PacketNo)
            {
                throw new ArgumentOutOfRangeException("source", "Packet ID is not " + InstrumentLoggerInformationPacket.PacketNo);
            }

            
            Start_Mode = (StartModeEnum)source[offset + _StartModeOffset];
            Stop_Mode = (StopModeEnum)source[offset + _StopModeOffset];
            // The time zone is decoded first, because the three time fields that follow are
            // converted using it.
            TimeZoneOffset = ThermaDataLiteTimeZoneRepresentation.FromByte(source[offset + _TimeZoneOffsetOffset]);
            StartAtTime = source.GetDateTimeFromArray(offset + _StartAtTimeOffset , TimeZoneOffset);
            StopAtTime = source.GetDateTimeFromArray(offset + _StopAtTimeOffset , TimeZoneOffset);
            StopAtNumberOfReadings = BitConverter.ToUInt32(source, offset + _StopAtNumberOfReadingsOffset);
            // Intervals are whole seconds, as unsigned 32-bit little-endian values under
            // BitConverter on the usual platforms.
            RecordingInterval = TimeSpan.FromSeconds(BitConverter.ToUInt32(source, offset + _RecordingIntervalOffset));
            RealTimeClock = source.GetDateTimeFromArray(offset + _RealTimeClockOffset , TimeZoneOffset);
            Delay = TimeSpan.FromSeconds(BitConverter.ToUInt32(source, offset + _DelayInSecondsOffst));
            StartThreshold = new Temperature(source, offset + _StartTempOffset);
            // done
        }


        /// <summary>
        ///     Return the current state of the packet instance in binary form, suitable for sending to the instrument
        /// </summary>
        /// <returns>The content of the packet as a binary array</returns>
        public override byte[] GetBytes()
        {
            // 34 bytes hold the fields up to the time zone byte at offset 30; the 32-byte spare
            // area is not sent.
            var retVal = new byte[34];
            retVal[_packetNumberOffset] = (byte)PacketNo;
            retVal[_StartModeOffset] = (byte)Start_Mode;
            retVal[_StopModeOffset] = (byte)Stop_Mode;
            retVal.SetDateTimeToArray(_StartAtTimeOffset, StartAtTime);
            retVal.SetDateTimeToArray(_StopAtTimeOffset, StopAtTime);
            Array.Copy(BitConverter.GetBytes(StopAtNumberOfReadings), 0, retVal, _StopAtNumberOfReadingsOffset, 4);
            // The cast to UInt32 drops fractional seconds, and a negative TimeSpan gives an
            // unspecified value in an unchecked context.
            Array.Copy(BitConverter.GetBytes((UInt32)RecordingInterval.TotalSeconds), 0, retVal, _RecordingIntervalOffset, 4);
            // A clock that is not a valid date leaves its four bytes as zero.
            if (RealTimeClock.State == DateTimeOrNotSpecifiedState.ValidDateTime)
            {
                retVal.SetDateTimeToArray(_RealTimeClockOffset, (DateTime?)RealTimeClock.Value);
            }
            Array.Copy(BitConverter.GetBytes((UInt32)Delay.TotalSeconds), 0, retVal, _DelayInSecondsOffst, 4);
            // A threshold that is not set leaves its two bytes as zero.
            if (StartThreshold != null)
            {
                Array.Copy(StartThreshold.ToBytes(), 0, retVal, _StartTempOffset, 2);
            }
            retVal[_TimeZoneOffsetOffset] = ThermaDataLiteTimeZoneRepresentation.FromTimeSpan(TimeZoneOffset);
            return retVal;
        }

        /// <summary>
        /// How the instrument should start
        /// </summary>
        [Description("How the instrument should start")]
        public StartModeEnum Start_Mode { get; set; }

        /// <summary>
        /// How the instrument should stop
        /// </summary>
        [Description("How the instrument should stop")]
        public StopModeEnum Stop_Mode { get; set; }

        /// <summary>
        /// When the instrument should start at
        /// </summary>
        [Description("When the instrument should start at")]
        public UtcDateTimeOrNotSpecified StartAtTime { get; set; }

        /// <summary>
        /// When the instrument should stop
        /// </summary>
        [Description("When the instrument should stop")]
        public UtcDateTimeOrNotSpecified StopAtTime { get; set; }

        /// <summary>
        /// The number of readings to stop at
        /// </summary>
        [Description("The number of readings to stop at")]
        public UInt32 StopAtNumberOfReadings { get; set; }

        /// <summary>
        /// The recording interval
        /// </summary>
        [Description("The recording interval")]
        public TimeSpan RecordingInterval { get; set; }

        /// <summary>
        /// The Real Time Clock
        /// </summary>
        [Description("The Real Time Clock")]
        public UtcDateTimeOrNotSpecified RealTimeClock { get; set; }

        /// <summary>
        /// The delay in seconds after a manual start 
        /// </summary>
        [Description("The delay in seconds after a manual start")]
        public TimeSpan Delay { get; set; }

        /// <summary>
        /// The threshold temperature at which the instrument will start
        /// </summary>
        [Description("The threshold temperature at which the instrument will start")]
        public Temperature StartThreshold { get; set; }

        /// <summary>
        /// The offset between UTC and local time when the instrument was set up
        /// </summary>
        [Description("The offset between UTC and local time when the instrument was set up")]
        public TimeSpan TimeZoneOffset { get; set; }



        public static new int PacketNo
        {
            get { return 0x03; }
        }

        public static List<PacketMemberMetaInformation> PacketInformation
        {
            get { return _packetInformation; }
        }
    }
}
