using System;
using System.Collections.Generic;
using System.ComponentModel;
using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types;

using System.Linq;
using System.Text;

namespace TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Packets
{
    /// <summary>
    /// Holds the logger setup: start and stop modes, times, reading limit, interval, clock, delay,
    /// start threshold and time zone offset, read from or written to a fixed byte layout identified
    /// by packet number 3.
    /// </summary>
    public class InstrumentLoggerInformationPacket : PacketBase
    {
        /// <summary>
        /// The types of start mode supported
        /// </summary>
        [Description("How the instrument should start")]
        public StartModeEnum Start_Mode { get; set; }

        /// <summary>
        /// The stop modes supported
        /// </summary>
        [Description("How the instrument should stop")]
        public StopModeEnum Stop_Mode { get; set; }

        /// <summary>
        /// The time to start at
        /// </summary>
        [Description("When the instrument should start at")]
        public UtcDateTimeOrNotSpecified StartAtTime { get; set; }

        /// <summary>
        /// The time to stop at
        /// </summary>
        [Description("When the instrument should stop")]
        public UtcDateTimeOrNotSpecified StopAtTime { get; set; }

        /// <summary>
        /// Number of readings to stop at
        /// </summary>
        [Description("The number of readings to stop at")]
        public uint StopAtNumberOfReadings { get; set; }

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
        /// The delay in seconds to start at after manual start is triggered
        /// </summary>
        [Description("The delay in seconds after a manual start")]
        public TimeSpan Delay { get; set; }

        /// <summary>
        /// The threshold value to start monitoring at
        /// </summary>
        [Description("The threshold temperature at which the instrument will start")]
        public Temperature StartThreshold { get; set; }

        /// <summary>
        /// The time zone offset from UTC at which the Instrument was set up
        /// </summary>
        [Description("The offset between UTC and local time when the instrument was set up")]
        public TimeSpan TimeZoneOffset { get; set; }

        /// <summary>
        /// Packet information.
        /// </summary>
        private static List<PacketMemberMetaInformation> _packetInformation;

        /// <summary>
        /// Offset for the packet number
        /// </summary>
        private static readonly int _packetNumberOffset;
        /// <summary>
        /// Offset for the StartMode
        /// </summary>
        private static readonly int _StartModeOffset;
        /// <summary>
        /// Offset for the StopMode
        /// </summary>
        private static readonly int _StopModeOffset;
        /// <summary>
        /// Offset for the StartAtTime
        /// </summary>
        private static readonly int _StartAtTimeOffset;
        /// <summary>
        /// Offset for the StopAtTime
        /// </summary>
        private static readonly int _StopAtTimeOffset;
        /// <summary>
        /// Offset for the StopAtNumberOfReadings
        /// </summary>
        private static readonly int _StopAtNumberOfReadingsOffset;
        /// <summary>
        /// Offset for the RecordingInterval
        /// </summary>
        private static readonly int _RecordingIntervalOffset;
        /// <summary>
        /// Offset for the RealTimeClock
        /// </summary>
        private static readonly int _RealTimeClockOffset;
        /// <summary>
        /// Offset for the DelayInSeconds
        /// </summary>
        private static readonly int _DelayInSecondsOffst;
        /// <summary>
        /// Offset for the StartTemp
        /// </summary>
        private static readonly int _StartTempOffset;
        /// <summary>
        /// Offset for the TimeZoneOffset
        /// </summary>
        private static readonly int _TimeZoneOffsetOffset;
        /// <summary>
        /// Offset for the Spare
        /// </summary>
        private static readonly int _SpareOffset;

        /// <summary>
        /// Initializes the <see cref="InstrumentLoggerInformationPacket"/> class.
        /// </summary>
        static InstrumentLoggerInformationPacket()
        {
            // The offsets describe a fixed layout of single bytes, 4-byte fields and a 2-byte
            // temperature; byte 3 is never assigned, so it stays zero when serialised and is
            // skipped when parsed.
            _packetNumberOffset = 0;
            _StartModeOffset = 1;
            _StopModeOffset = 2;
            _StartAtTimeOffset = 4;
            _StopAtTimeOffset = 8;
            _StopAtNumberOfReadingsOffset = 12;
            _RecordingIntervalOffset = 16;
            _RealTimeClockOffset = 20;
            _DelayInSecondsOffst = 24;
            _StartTempOffset = 28;
            _TimeZoneOffsetOffset = 30;
            _SpareOffset = 31;

            // The metadata lists a 32-byte spare from offset 31, reaching byte 63, which is the
            // length GetBytes allocates.
            _packetInformation = new List<PacketMemberMetaInformation>()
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
                new PacketMemberMetaInformation(_SpareOffset, 32, "Spare"),

            };
        }
        /// <summary>
        /// Invoked when the application is initiating recordings and is filling in default values
        /// This will then be modified by the operator as the instrument is setup
        /// </summary>
        /// <param name="recordingInterval">The time between readings</param>
        public InstrumentLoggerInformationPacket(TimeSpan recordingInterval)
        {
            // Defaults for a new setup: manual start with no delay, stopping after 50 readings,
            // with all times taken from the current UTC moment.
            Start_Mode = StartModeEnum.ManualStartWithDelay;
            Stop_Mode = StopModeEnum.StopAtXReadings;

            StartAtTime = UtcDateTimeOrNotSpecified.UtcNow;
            StopAtTime = UtcDateTimeOrNotSpecified.UtcNow;
            StopAtNumberOfReadings = 50u;
            RecordingInterval = recordingInterval;

            RealTimeClock = UtcDateTimeOrNotSpecified.UtcNow;
            Delay = TimeSpan.Zero;
            // StartThreshold is not set here; if it is not set, GetBytes leaves its two bytes as
            // zero.
            TimeZoneOffset = TimeSpan.Zero;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InstrumentLoggerInformationPacket" /> class.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="offset">The offset.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">source - Packet ID is not  + PacketNo.ToString()</exception>
        public InstrumentLoggerInformationPacket(byte[] source, int offset)
        {
            // Only the first byte is checked; the caller must supply at least the full layout from
            // offset onward or the reads below throw.
            if (source[offset + _packetNumberOffset] != PacketNo)
            {
                throw new ArgumentOutOfRangeException("source", "Packet ID is not " + PacketNo.ToString());
            }

            Start_Mode = (StartModeEnum)source[offset + _StartModeOffset];
            Stop_Mode = (StopModeEnum)source[offset + _StopModeOffset];
            // The time zone is decoded first because the three date fields below are converted
            // using it.
            TimeZoneOffset = ThermaDataLiteTimeZoneRepresentation.FromByte(source[offset + _TimeZoneOffsetOffset]);
            StartAtTime = source.GetDateTimeFromArray(offset + _StartAtTimeOffset, TimeZoneOffset);
            StopAtTime = source.GetDateTimeFromArray(offset + _StopAtTimeOffset, TimeZoneOffset);
            StopAtNumberOfReadings = BitConverter.ToUInt32(source, offset + _StopAtNumberOfReadingsOffset);
            // The interval and delay are stored as whole seconds in unsigned 32-bit fields, for
            // example 600 becomes ten minutes.
            RecordingInterval = TimeSpan.FromSeconds(BitConverter.ToUInt32(source, offset + _RecordingIntervalOffset));
            RealTimeClock = source.GetDateTimeFromArray(offset + _RealTimeClockOffset, TimeZoneOffset);
            Delay = TimeSpan.FromSeconds(BitConverter.ToUInt32(source, offset + _DelayInSecondsOffst));
            StartThreshold = new Temperature(source, offset + _StartTempOffset);
        }

        /// <summary>
        /// Gets the packet information
        /// </summary>
        public static List<PacketMemberMetaInformation> PacketInformation
        {
            get
            {
                return _packetInformation;
            }
        }

        /// <summary>
        /// Gets the packet number
        /// </summary>
        public static int PacketNo
        {
            get { return 3; }
        }

        /// <summary>
        /// Gets the serialised bytes to be sent to the instrument
        /// </summary>
        /// <returns></returns>
        public override byte[] GetBytes()
        {
            // The buffer starts zeroed, so any field not written below, such as the clock when it
            // is not a valid date, goes out as zeros.
            byte[] result = new byte[_SpareOffset + 32];

            result[_packetNumberOffset] = (byte)PacketNo;
            result[_StartModeOffset] = (byte)Start_Mode;
            result[_StopModeOffset] = (byte)Stop_Mode;
            result.SetDateTimeToArray(_StartAtTimeOffset, StartAtTime);
            result.SetDateTimeToArray(_StopAtTimeOffset, StopAtTime);

            Array.Copy(BitConverter.GetBytes(StopAtNumberOfReadings), 0, result, _StopAtNumberOfReadingsOffset, 4);
            // The cast to uint truncates fractions, so an interval of 90.7 seconds is sent as 90;
            // a negative span does not fit the unsigned field.
            Array.Copy(BitConverter.GetBytes((uint)RecordingInterval.TotalSeconds), 0, result, _RecordingIntervalOffset, 4);

            // The clock is only written when it holds a real date; otherwise its four bytes remain
            // zero.
            if (RealTimeClock.State == DateTimeOrNotSpecifiedState.ValidDateTime)
            {
                result.SetDateTimeToArray(_RealTimeClockOffset, (DateTime?)RealTimeClock.Value);
            }

            Array.Copy(BitConverter.GetBytes((uint)Delay.TotalSeconds), 0, result, _DelayInSecondsOffst, 4);
            // A threshold that is not set leaves its two bytes as zero.
            if (StartThreshold != null)
            {
                Array.Copy(StartThreshold.ToBytes(), 0, result, _StartTempOffset, 2);
            }

            // Written last but at offset 30, after the two temperature bytes at 28 and 29.
            result[_TimeZoneOffsetOffset] = ThermaDataLiteTimeZoneRepresentation.FromTimeSpan(TimeZoneOffset);

            return result;
        }
    }
}
