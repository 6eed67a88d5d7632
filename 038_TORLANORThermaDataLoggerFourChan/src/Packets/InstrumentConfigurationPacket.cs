using System;
using System.Collections.Generic;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Types;

// ReSharper disable once CheckNamespace
namespace TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets
{
    /// <summary>
    /// A packet of information containing the configuration settings
    /// for the instrument.
    /// </summary>
    public class InstrumentConfigurationPacket : PacketBase
    {
        /// <summary>Array of members in this packet.</summary>
        public static List<PacketMemberMetaInformation> PacketInformation =
            new List<PacketMemberMetaInformation>();

        /// <summary>
        /// Name is 32 bytes (1 to 32), so the configuration byte follows at 33.
        /// </summary>
        private static int _InstrumentNameOffset = 1;

        private static int _InstrumentConfigOffset = 33;

        private static int _StopMethodOffset = 34;

        private static int _StartMethodOffset = 35;

        private static int _LogStartsAutomaticallyAtOffset = 36;

        /// <summary>
        /// Date-time fields take 6 bytes each: start at 36 to 41, stop at 42 to 47.
        /// </summary>
        private static int _LogStopsAutomaticallyAtOffset = 42;

        /// <summary>
        /// Start delay is described as 4 bytes at 48 to 51 before the interval at 52.
        /// </summary>
        private static int _StartDelayInSecondsOffset = 48;

        private static int _LogIntervalInSecondsOffset = 52;

        private static int _StopAtXReadingsOffset = 54;

        private static int _RealTimeClockOffset = 56;

        /// <summary>
        /// A single signed byte holding the offset in hours, so the range is -128 to 127.
        /// </summary>
        private static int _TimeZoneOffset = 62;

        /// <summary>
        /// Offsets and sizes here must agree with the parser and GetBytes, which use the same
        /// offset fields.
        /// </summary>
        static InstrumentConfigurationPacket()
        {
            AddMetaInformation(
                PacketInformation, _PacketNumberOffset, "Packet Number", 1);
            AddMetaInformation(
                PacketInformation, _InstrumentNameOffset, "Instrument Name",
                32);
            AddMetaInformation(
                PacketInformation, _InstrumentConfigOffset,
                "Instrument Configuration", 1);
            AddMetaInformation(
                PacketInformation, _StopMethodOffset, "Stop Mode", 1);
            AddMetaInformation(
                PacketInformation, _StartMethodOffset, "Start Mode", 1);
            AddMetaInformation(
                PacketInformation, _LogStartsAutomaticallyAtOffset,
                "Log Starts Automatically at", 6);
            AddMetaInformation(
                PacketInformation, _LogStopsAutomaticallyAtOffset,
                "Log Stops Automatically at", 6);
            AddMetaInformation(
                PacketInformation, _StartDelayInSecondsOffset,
                "Start Delay in Seconss", 4);
            AddMetaInformation(
                PacketInformation, _LogIntervalInSecondsOffset,
                "Recording Interval in Seconds", 2
            );
            AddMetaInformation(
                PacketInformation, _StopAtXReadingsOffset,
                "Stop after x readings", 2);
            AddMetaInformation(
                PacketInformation, _RealTimeClockOffset, "Real Time Clock", 6);
            AddMetaInformation(
                PacketInformation, _TimeZoneOffset, "Time Zone Offset", 1);
        }

        /// <summary>Create an instrument configuration packet with default test values.</summary>
        public InstrumentConfigurationPacket()
        {
            InstrumentName = string.Empty;
            // By default all four inputs are enabled.
            InstrumentConfiguration = InstrumentConfigEnums.Input1Enabled | InstrumentConfigEnums.Input2Enabled | InstrumentConfigEnums.Input3Enabled | InstrumentConfigEnums.Input4Enabled;
            TimeZoneOffset = 0;
            LogStartAutomaticallyAt = DateTime.MinValue;
            LogStopsAutomaticallyAt = DateTime.MinValue;
            DelayStartBy = TimeSpan.Zero;
            NumberOfReadingsToStopAfter = 0;
        }

        /// <summary>
        /// Create an instance of the instrument configuration packet
        /// parsing the byte array in the packet.
        /// </summary>
        /// <param name="source">
        /// Array containing bytes to convert to packet fields.
        /// </param>
        /// <param name="offset">
        /// The offset into the source where this packet starts.
        /// </param>
        public InstrumentConfigurationPacket(byte[] source, int offset)
            : base(source, offset)
        {
            var InstrumentMessage = System.Text.Encoding.UTF8.GetString(
                source,
                offset + _InstrumentNameOffset, 
                32);

            // Only zero padding is trimmed; other control characters in the name are kept.
            InstrumentName = InstrumentMessage.Trim(
                new Char[]
                {
                    '\0',
                });

            InstrumentConfiguration =
                (InstrumentConfigEnums)source[offset + _InstrumentConfigOffset];

            // Read as signed so that bytes 0x80 and above give negative hour offsets, mirroring
            // the cast in GetBytes.
            TimeZoneOffset = (sbyte)source[offset + _TimeZoneOffset];

            LogStartAutomaticallyAt =
                source.GetDateTimeFromArray(
                    offset + _LogStartsAutomaticallyAtOffset);

            LogStopsAutomaticallyAt =
                source.GetDateTimeFromArray(
                    offset + _LogStopsAutomaticallyAtOffset);

            // All four bytes of the start delay field are read.
            DelayStartBy = TimeSpan.FromSeconds(
                BitConverter.ToUInt32(
                    source, offset + _StartDelayInSecondsOffset));

            LogInterval = TimeSpan.FromSeconds(
                BitConverter.ToUInt16(
                    source, offset + _LogIntervalInSecondsOffset));

            NumberOfReadingsToStopAfter = BitConverter.ToUInt16(
                source, offset + _StopAtXReadingsOffset);

            StopMode = (StopOptionsEnum)source[offset + _StopMethodOffset];

            StartMode = (StartOptionsEnum)source[offset + _StartMethodOffset];

            var tempTime =
                source.GetDateTimeFromArray(offset + _RealTimeClockOffset);

            // The clock reading is kept only when the date parses; otherwise RealTimeClockRead
            // keeps its default value.
            if (tempTime != null)
            {
                RealTimeClockRead = tempTime.Value;
            }
        }

        /// <summary>Gets and sets the name of the instrument.</summary>
        /// <value>The name of the instrument.</value>
        public string InstrumentName { get; set; }

        /// <summary>Gets and sets the instrument configuration.</summary>
        /// <value>The instrument configuration.</value>
        public InstrumentConfigEnums InstrumentConfiguration { get; set; }

        /// <summary>Gets and sets the time zone offset.</summary>
        /// <value>The time zone offset in hours.</value>
        public sbyte TimeZoneOffset { get; set; }

        /// <summary>Gets and sets the log starts automatically at.</summary>
        /// <value>The log starts automatically at.</value>
        public DateTime? LogStartAutomaticallyAt { get; set; }

        /// <summary>Gets and sets the log stops automatically at.</summary>
        /// <value>The log stops automatically at.</value>
        public DateTime? LogStopsAutomaticallyAt { get; set; }

        /// <summary>Gets and sets the log interval.</summary>
        /// <value>The log interval.</value>
        public TimeSpan LogInterval { get; set; }

        /// <summary>Gets and sets the number of readings to stop after.</summary>
        /// <value>The number of readings to stop after.</value>
        public ushort NumberOfReadingsToStopAfter { get; set; }

        /// <summary>Gets and sets the delay start by.</summary>
        /// <value>The delay start by.</value>
        public TimeSpan DelayStartBy { get; set; }

        /// <summary>Gets and sets the start mode.</summary>
        /// <value>The start mode.</value>
        public StartOptionsEnum StartMode { get; set; }

        /// <summary>Gets and sets the stop mode.</summary>
        /// <value>The stop mode.</value>
        public StopOptionsEnum StopMode { get; set; }

        /// <summary>Gets the time the Real Time Clock was Read.</summary>
        /// <value>The Real Time Clock Reading.</value>
        public DateTime RealTimeClockRead { get; private set; }

        /// <inheritdoc />
        public override uint PacketSize => PacketSizes.InstrumentConfigurationPacket;

        /// <inheritdoc />
        public override byte PacketNo => PacketNumbers.InstrumentConfigurationPacket;

        /// <summary>
        /// Get an array of bytes containing the
        /// packets contents in the correct order and format.
        /// </summary>
        /// <returns>
        /// Array in the form of a packet that could be sent or
        /// directly sent to an instrument.
        /// </returns>
        public override byte[] GetBytes()
        {
            var toret = new byte[PacketSize];

            toret[_PacketNumberOffset] = PacketNo;
            // The name is cut to 32 bytes; a truncation can split a multi-byte UTF-8 character.
            var instBytes = System.Text.Encoding.UTF8.GetBytes(InstrumentName);
            var maximumSize = instBytes.Length;
            if (maximumSize > 32)
            {
                maximumSize = 32;
            }

            Array.Copy(instBytes, 0, toret, _InstrumentNameOffset, maximumSize);
            toret[_InstrumentConfigOffset] = (byte)InstrumentConfiguration;
            // Casting the sbyte keeps its bit pattern, so -5 is stored as 0xFB and read back as
            // -5.
            toret[_TimeZoneOffset] = (byte)TimeZoneOffset;
            toret[_StartMethodOffset] = (byte)StartMode;
            toret[_StopMethodOffset] = (byte)StopMode;

            toret.SetDateTimeToArray(_LogStartsAutomaticallyAtOffset, LogStartAutomaticallyAt);
            toret.SetDateTimeToArray(_LogStopsAutomaticallyAtOffset, LogStopsAutomaticallyAt);

            // Three bytes of the seconds count are written, so delays are kept modulo 16777216
            // seconds.
            Array.Copy(
                BitConverter.GetBytes((uint)DelayStartBy.TotalSeconds),
                0,
                toret,
                _StartDelayInSecondsOffset, 3);

            // The interval is cast to ushort, so intervals over 65535 seconds wrap and fractional
            // seconds are dropped.
            Array.Copy(
                BitConverter.GetBytes((ushort)LogInterval.TotalSeconds),
                0,
                toret,
                _LogIntervalInSecondsOffset, 2);

            Array.Copy(
                BitConverter.GetBytes(NumberOfReadingsToStopAfter),
                0,
                toret,
                _StopAtXReadingsOffset, 2);

            // The clock field always carries the local time when the bytes are built, not any
            // stored value.
            toret.SetDateTimeToArray(_RealTimeClockOffset, DateTime.Now);
            return toret;
        }
    }
}
