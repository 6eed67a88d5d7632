using System;
using System.ComponentModel;
using System.Text;
using TORLANOR.WifiLogger.Types;

namespace TORLANOR.WifiLogger.Packets
{

    /// <summary>
    /// Instructs the logger to change its settings.
    /// </summary>
    public class SetLoggerSettingsPacket :PacketBase
    {
        /// <summary>
        /// The offset of the packet type
        /// </summary>
        private const int PacketTypeOffset = 0;

        /// <summary>
        /// The offset of the instrument settings field
        /// </summary>
        private const int InstrumentSettingsOffset = 1;

        /// <summary>
        /// The offset of the instrument settings field
        /// </summary>
        private const int InstrumentSettings2Offset = 2;

        /// <summary>
        /// The offset for the start of the sensor 1 name field
        /// </summary>
        private const int Sensor1NameOffset = 3;

        /// <summary>
        /// The offset for the start of the sensor 2 name field
        /// </summary>
        private const int Sensor2NameOffset = 35;

        /// <summary>
        /// The offset for the start of the time zone field
        /// </summary>
        private const int TimeZoneOffsetInQuarterHoursOffset = 67;

        /// <summary>
        /// The offset for the start of the sensor 1 high limit field
        /// </summary>
        private const int Sensor1HighLimitOffset = 68;

        /// <summary>
        /// The offset for the start of the sensor 1 low limit field
        /// </summary>
        private const int Sensor1LowLimitOffset = 71;

        /// <summary>
        /// The offset for the start of the sensor 1 this time alarm delay field
        /// </summary>
        private const int Sensor1ThisTimeAlarmDelayOffset = 74;

        /// <summary>
        /// The offset for the start of the sensor 1 this log alarm dleay field
        /// </summary>
        private const int Sensor1ThisLogAlarmDelayOffset = 76;

        /// <summary>
        /// The offset for the start of the sensor 2 high limit field
        /// </summary>
        private const int Sensor2HighLimitOffset = 78;

        /// <summary>
        /// The offset for the start of the sensor 2 low limit field
        /// </summary>
        private const int Sensor2LowLimitOffset = 81;

        /// <summary>
        /// The offset for the start of the sensor 2 this time alarm delay field
        /// </summary>
        private const int Sensor2ThisTimeAlarmDelayOffset = 84;

        /// <summary>
        /// The offset for the start of the sensor 2 this log alarm dleay field
        /// </summary>
        private const int Sensor2ThisLogAlarmDelayOffset = 86;

        /// <summary>
        /// The offset for the start of the start stop mode field
        /// </summary>
        private const int StartStopModeOffset = 88;

        /// <summary>
        /// The offset for the start of the log start automatically at field
        /// </summary>
        private const int LogStartAutomaticallyAtOffset = 89;

        /// <summary>
        /// The offset for the start of the log stop automatically at field
        /// </summary>
        private const int LogStopAutomaticallyAtOffset = 93;

        /// <summary>
        /// The offset for the start of the log start delay in seconds field
        /// </summary>
        private const int LogStartDelayInSecondsOffset = 97;

        /// <summary>
        /// The offset for the start of the log interval in seconds field
        /// </summary>
        private const int LogIntervalInSecondsOffset = 99;

        /// <summary>
        /// The offset for the start of the number of readings to stop after field
        /// </summary>
        private const int NumberOfReadingsToStopAfterOffset = 101;

        /// <summary>
        /// The offset for the start of the request ID field
        /// </summary>
        private const int RequestIDOffset = 105;

        /// <summary>
        /// The offset for the start of the transmit iterval in seconds field
        /// </summary>
        private const int TransmitIntervalInSecondsOffset = 121;

        /// <summary>
        /// Which packet type this clas repesents
        /// </summary>
        public static int PacketNo { get { return 5; } }

        /// <summary>
        /// The packet size
        /// </summary>
        public static int PacketSize { get { return 123; } }

        /// <summary>
        /// The request ID
        /// </summary>
        Guid requestID;

        /// <summary>
        /// The request ID
        /// </summary>
        public override Guid RequestID
        {
            get { return requestID; }
            set { requestID = value; }
        }
        
        /// <summary>
        /// The instrument settings
        /// </summary>
        InstrumentSettings deviceConfig = InstrumentSettings.Sensor1HighAlarmEnabled |
                                          InstrumentSettings.Sensor1LowAlarmEnabled |
                                          InstrumentSettings.Sensor2HighAlarmEnabled |
                                          InstrumentSettings.Sensor2LowAlarmEnabled;

        /// <summary>
        /// The instrument settings
        /// </summary>
        [Description("The Device Configuration")]
        [Category("Logger Information")]
        public InstrumentSettings DeviceConfig
        {
            get { return deviceConfig; }
            set { deviceConfig = value; }
        }

        /// <summary>
        /// The instrument settings
        /// </summary>
        InstrumentSettings2 deviceConfig2;

        /// <summary>
        /// The instrument settings
        /// </summary>
        [Description("The Device Configuration")]
        [Category("Logger Information")]
        public InstrumentSettings2 DeviceConfig2
        {
            get { return deviceConfig2; }
            set { deviceConfig2 = value; }
        }

        /// <summary>
        /// The logger start modes
        /// </summary>
        [Description("The start/stop modes")]
        [Category("Logger Information")]
        public LoggerStartStopMode StartStopMode { get; set; }
        
        /// <summary>
        /// The logger time zone offset
        /// </summary>
        [Description("The time zone offset")]
        [Category("Logger Information")]
        public TimeSpan TimeZoneOffset { get; set; }

        /// <summary>
        /// The high limit for sensor 1
        /// </summary>
        [Description("The high limit")]
        [Category("Sensor 1")]
        public TemperatureStorage Sensor1HighLimit { get; set; }

        /// <summary>
        /// The low limit for sensor 1
        /// </summary>
        [Description("The low limit")]
        [Category("Sensor 1")]
        public TemperatureStorage Sensor1LowLimit { get; set; }
        
        /// <summary>
        /// The name of sensor 1
        /// </summary>
        [Description("The name of the sensor")]
        [Category("Sensor 1")]
        public string Sensor1Name { get; set; }

        /// <summary>
        /// The 'this log' alarm delay for sensor 1
        /// </summary>
        [Description("The 'this log' alarm delay")]
        [Category("Sensor 1")]
        public TimeSpan Sensor1ThisLogAlarmDelay { get; set; }

        /// <summary>
        /// The 'this alarm' alarm delay for sensor 1
        /// </summary>
        [Description("The 'this alarm' alarm delay")]
        [Category("Sensor 1")]
        public TimeSpan Sensor1ThisTimeAlarmDelay { get; set; }
        
        /// <summary>
        /// The high limit for sensor 2
        /// </summary>
        [Description("The high limit")]
        [Category("Sensor 2")]
        public TemperatureStorage Sensor2HighLimit { get; set; }

        /// <summary>
        /// The low limit for sensor 2
        /// </summary>
        [Description("The low limit")]
        [Category("Sensor 2")]
        public TemperatureStorage Sensor2LowLimit { get; set; }
                
        /// <summary>
        /// The name of sensor 2
        /// </summary>
        [Description("The name of the sensor")]
        [Category("Sensor 2")]
        public string Sensor2Name { get; set; }

        /// <summary>
        /// The 'this log' alarm delay for sensor 2
        /// </summary>
        [Description("The 'this log' alarm delay")]
        [Category("Sensor 2")]
        public TimeSpan Sensor2ThisLogAlarmDelay { get; set; }

        /// <summary>
        /// The 'this alarm' alarm delay for sensor 2
        /// </summary>
        [Description("The 'this alarm' alarm delay")]
        [Category("Sensor 2")]
        public TimeSpan Sensor2ThisTimeAlarmDelay { get; set; }
        
        /// <summary>
        /// The time at when the logger should start automatically
        /// </summary>
        [Description("The Log is configured to automatically start at")]
        [Category("Logger Information")]
        public DateTime? LogStartAutomaticallyAt { get; set; }

        /// <summary>
        /// The time at when the logger should stop automatically
        /// </summary>
        [Description("The log is configured to automatically stop at")]
        [Category("Logger Information")]
        public DateTime? LogStopAutomaticallyAt { get; set; }

        /// <summary>
        /// The start delay
        /// </summary>
        [Description("The start delay")]
        [Category("Logger Information")]
        public TimeSpan StartDelay { get; set; }

        /// <summary>
        /// The interval that logging should occur with
        /// </summary>
        [Description("The log interval")]
        [Category("Logger Information")]
        public TimeSpan LogInterval { get; set; }
        
        /// <summary>
        /// The number of readings to stop after
        /// </summary>
        [Description("The numebr of readings to stop after")]
        [Category("Logger Information")]
        public UInt32 NumberOfReadingsToStopAfter { get; set; }

        /// <summary>
        /// The interval to transmit readings with
        /// </summary>
        [Description("The transmission interval")]
        [Category("Logger Information")]
        public TimeSpan TransmissionInterval { get; set; }

        /// <summary>
        /// Class instance constructor (used by the factory)
        /// </summary>
        public SetLoggerSettingsPacket() : base()
        {
            // Defaults used when a packet is built rather than parsed: manual start and stop when
            // full.
            this.StartStopMode = LoggerStartStopMode.StartManual | LoggerStartStopMode.StopWhenFull;
            // Gives DeviceConfig2 a zero value so GetBytes can write it without any setting having
            // been made.
            this.DeviceConfig2 = new InstrumentSettings2(0);
        }

        /// <summary>
        /// Class instance constructor with value from byte array
        /// </summary>
        /// <param name="value">The byte array to parse in</param>
        /// <exception cref="ArgumentNullException">ArgumentNullException will be thrown if value is null</exception>
        /// <exception cref="ArgumentOutOfRangeException">ArgumentOutOfRangeException will be thrown if value is not of the correct packet type for this class</exception>
        public SetLoggerSettingsPacket(byte[] value) : this()
        {
            if (value == null)
                throw new ArgumentNullException("value");

            // The layout is fixed, so only a packet of exactly PacketSize (123) bytes is accepted;
            // every offset below depends on this length.
            if (value.Length != SetLoggerSettingsPacket.PacketSize)
                throw new ArgumentOutOfRangeException("value", "Passed array should be " + SetLoggerSettingsPacket.PacketSize + " bytes in length");

            if (value[SetLoggerSettingsPacket.PacketTypeOffset] != PacketNo)
                throw new ArgumentOutOfRangeException("value", "must be a packet of type " + PacketNo);
            
            // The flags byte is cast directly, so bits with no named InstrumentSettings value are
            // kept and written back unchanged.
            deviceConfig = (InstrumentSettings)value[SetLoggerSettingsPacket.InstrumentSettingsOffset];
            deviceConfig2 = new InstrumentSettings2(value[SetLoggerSettingsPacket.InstrumentSettings2Offset]);

            // Each name field is 32 bytes; padding of NUL or 'Þ' characters is trimmed from both
            // ends, so names that begin or end with those characters lose them.
            Sensor1Name = Encoding.UTF8.GetString(value, Sensor1NameOffset, 32).Trim(new char[] { '\0', 'Þ' });
            Sensor2Name = Encoding.UTF8.GetString(value, Sensor2NameOffset, 32).Trim(new char[] { '\0', 'Þ' });
            // The zone is stored as a count of quarter hours in one byte; for example, a byte
            // value of 4 gives 60 minutes.
            TimeZoneOffset = TimeSpan.FromMinutes((sbyte)value[TimeZoneOffsetInQuarterHoursOffset] * 15);
            // Each temperature limit takes 3 bytes, which is why sensor 1's high and low limits
            // are at 68 and 71.
            Sensor1HighLimit = TemperatureStorage.FromArray(value, Sensor1HighLimitOffset);
            Sensor1LowLimit = TemperatureStorage.FromArray(value, Sensor1LowLimitOffset);
            // Alarm delays, start delay and intervals are 16-bit second counts, limiting each to
            // 65535 seconds (about 18.2 hours).
            Sensor1ThisTimeAlarmDelay = TimeSpan.FromSeconds(BitConverter.ToUInt16(value, Sensor1ThisTimeAlarmDelayOffset));
            Sensor1ThisLogAlarmDelay = TimeSpan.FromSeconds(BitConverter.ToUInt16(value, Sensor1ThisLogAlarmDelayOffset));
            Sensor2HighLimit = TemperatureStorage.FromArray(value, Sensor2HighLimitOffset);
            Sensor2LowLimit = TemperatureStorage.FromArray(value, Sensor2LowLimitOffset);
            Sensor2ThisTimeAlarmDelay = TimeSpan.FromSeconds(BitConverter.ToUInt16(value, Sensor2ThisTimeAlarmDelayOffset));
            Sensor2ThisLogAlarmDelay = TimeSpan.FromSeconds(BitConverter.ToUInt16(value, Sensor2ThisLogAlarmDelayOffset));
            StartStopMode = (LoggerStartStopMode)value[StartStopModeOffset];
            // The automatic start and stop times are 4-byte fields (89 and 93) read by the shared
            // date-time helper, which may yield null.
            LogStartAutomaticallyAt = value.GetDateTimeFromArray(LogStartAutomaticallyAtOffset);
            LogStopAutomaticallyAt = value.GetDateTimeFromArray(LogStopAutomaticallyAtOffset);
            StartDelay = TimeSpan.FromSeconds(BitConverter.ToUInt16(value, LogStartDelayInSecondsOffset));
            LogInterval = TimeSpan.FromSeconds(BitConverter.ToUInt16(value, LogIntervalInSecondsOffset));
            // The stop-after count is the only 32-bit count in the layout, occupying 101 to 104
            // just before the request ID.
            NumberOfReadingsToStopAfter = BitConverter.ToUInt32(value, NumberOfReadingsToStopAfterOffset);       

            byte[] guidBytes = new byte[16];
            Array.Copy(value, RequestIDOffset, guidBytes, 0, 16);
            RequestID = new Guid(guidBytes);

            // The transmit interval is at the end of the layout (121 to 122), after the 16-byte
            // request ID.
            TransmissionInterval = TimeSpan.FromSeconds(BitConverter.ToUInt16(value, TransmitIntervalInSecondsOffset));
        }

        /// <summary>
        /// Gets the packet as a byte stream
        /// </summary>
        [Category("Raw Packet")]
        [Obsolete("This is for use in the property grid only, use the GetBytes method instead")]
        public byte[] Bytes
        {
            get
            {
                // Builds a new array on each read; it exists for display in a property grid.
                return this.GetBytes();
            }
        }

        /// <summary>
        /// Generates a byte array from the packets contents
        /// </summary>
        /// <returns>Byte array representation</returns>
        public override byte[] GetBytes()
        {
            // Unwritten bytes stay zero, so unused name space is zero-padded, which the parser
            // trims.
            byte[] result = new byte[SetLoggerSettingsPacket.PacketSize];
            result[PacketTypeOffset] = (byte)PacketNo;

            result[InstrumentSettingsOffset] = (byte)this.DeviceConfig;
            result[InstrumentSettings2Offset] = this.DeviceConfig2.AsByte();

            // Sensor names must be set before calling this method; Encoding.UTF8.GetBytes throws
            // on a null string.
            byte[] temp = Encoding.UTF8.GetBytes(Sensor1Name);
            // Names are cut to 32 encoded bytes so they cannot spill into the next field.
            Array.Copy(temp, 0, result, Sensor1NameOffset, temp.Length > 32 ? 32 : temp.Length);
            temp = Encoding.UTF8.GetBytes(Sensor2Name);
            Array.Copy(temp, 0, result, Sensor2NameOffset, temp.Length > 32 ? 32 : temp.Length);
            // Whole quarter hours only: 90 minutes is written as 6, and a remainder such as 10
            // minutes is dropped.
            result[TimeZoneOffsetInQuarterHoursOffset] = (byte)(TimeZoneOffset.TotalMinutes / 15);

            // The limits must be non-null TemperatureStorage values whose GetBytes returns at
            // least 3 bytes.
            Array.Copy(this.Sensor1HighLimit.GetBytes(), 0, result, Sensor1HighLimitOffset, 3);
            Array.Copy(this.Sensor1LowLimit.GetBytes(), 0, result, Sensor1LowLimitOffset, 3);
            // Fractional seconds are dropped by the cast; values must fit in 0 to 65535 seconds to
            // round-trip.
            Array.Copy(BitConverter.GetBytes((UInt16)Sensor1ThisTimeAlarmDelay.TotalSeconds), 0, result, Sensor1ThisTimeAlarmDelayOffset, 2);
            Array.Copy(BitConverter.GetBytes((UInt16)Sensor1ThisLogAlarmDelay.TotalSeconds), 0, result, Sensor1ThisLogAlarmDelayOffset, 2);

            Array.Copy(this.Sensor2HighLimit.GetBytes(), 0, result, Sensor2HighLimitOffset, 3);
            Array.Copy(this.Sensor2LowLimit.GetBytes(), 0, result, Sensor2LowLimitOffset, 3);
            Array.Copy(BitConverter.GetBytes((UInt16)Sensor2ThisTimeAlarmDelay.TotalSeconds), 0, result, Sensor2ThisTimeAlarmDelayOffset, 2);
            Array.Copy(BitConverter.GetBytes((UInt16)Sensor2ThisLogAlarmDelay.TotalSeconds), 0, result, Sensor2ThisLogAlarmDelayOffset, 2);

            result[StartStopModeOffset] = (Byte)this.StartStopMode;
            result.SetDateTimeToArray(LogStartAutomaticallyAtOffset, LogStartAutomaticallyAt);
            result.SetDateTimeToArray(LogStopAutomaticallyAtOffset, LogStopAutomaticallyAt);
            Array.Copy(BitConverter.GetBytes((UInt16)this.StartDelay.TotalSeconds), 0, result, LogStartDelayInSecondsOffset, 2);
            Array.Copy(BitConverter.GetBytes((UInt16)this.LogInterval.TotalSeconds), 0, result, LogIntervalInSecondsOffset, 2);
            // Fields must be written at their offset constants, which must stay in step with the
            // parsing constructor.
            Array.Copy(BitConverter.GetBytes((UInt32)this.NumberOfReadingsToStopAfter), 0, result, NumberOfReadingsToStopAfterOffset, 4);
            Array.Copy(RequestID.ToByteArray(), 0, result, RequestIDOffset, 16);
            Array.Copy(BitConverter.GetBytes((UInt16)TransmissionInterval.TotalSeconds), 0, result, TransmitIntervalInSecondsOffset, 2);
            return result;
        }
    }
}
