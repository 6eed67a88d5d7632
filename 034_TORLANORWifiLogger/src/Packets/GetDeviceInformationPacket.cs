namespace TORLANOR.WifiLogger.Packets
{
    using TORLANOR.WifiLogger.Types;
    using System;
    using System.Text;

    /// <summary>
    /// Request Device Information Reply
    /// </summary>
    public class GetDeviceInformationPacket : PacketBase
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="source">source array of bytes</param>
        /// <param name="offset">Position in the byte array to start</param>
        /// <exception cref="System.ArgumentNullException">thrown if the source array is null</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">thrown if the source array is not of the correct length or the type value is incorrect</exception>
        public GetDeviceInformationPacket(byte[] source, int offset) : this()
        {
            // Filled from the source and turned into RequestID near the end; the buffer is
            // allocated before the null check, so a null source still allocates it before
            // throwing.
            var requestId = new byte[16];
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            // Only a minimum length is checked, so trailing bytes past offset + 260 are ignored,
            // which lets this packet be read out of a larger buffer.
            if (source.Length < offset + PacketSize)
            {
                throw new ArgumentOutOfRangeException(nameof(source),
                    "Passed array should be at least " + PacketSize + " bytes in length from the offset");
            }

            // The type byte is checked at offset; PacketType then re-reads that same byte, so it
            // always equals PacketNo for a parsed packet.
            if (source[offset] != PacketNo)
            {
                throw new ArgumentOutOfRangeException(nameof(source), "must be a packet of type " + PacketNo);
            }

            PacketType = source[offset + PacketTypeOffset];
            SensorTypes = (SensorTypes) source[offset + SensorTypesOffset];

            InstrumentSettings = (InstrumentSettings) source[offset + InstrumentSettingsOffset];
            // InstrumentSettings2 is built from a single byte and written back with AsByte in
            // GetBytes, so both directions must keep it one byte wide.
            InstrumentSettings2 = new InstrumentSettings2(source[offset + InstrumentSettings2Offset]);

            BatteryLevel = source[offset + BatteryLevelOffset];
            // This replaces the array set by the parameterless constructor, so a caller who kept
            // the old reference does not see the parsed bytes.
            FirmwareVersion = new byte[4];
            Array.Copy(source, offset + FirmwareVersionOffset, FirmwareVersion, 0, 4);

            // Four little-endian-on-this-platform UInt32 values fill bytes 9 to 24; the next
            // field, the time zone at 25, is 9 + 4 * 4.
            for (ushort x = 0;  x < 4;  x++)
            {
                // This writes into the array made by this() and relies on that constructor having
                // allocated four elements.
                WifiModule_NWP_Version[x] = BitConverter.ToUInt32(source, offset + WifiModule_NWP_VersionOffset + (x * 4));                
            }


            // Stored as a signed byte, so 0xF6 reads back as -10; GetBytes casts it back to byte
            // for a lossless round trip.
            TimeZoneOffset = (sbyte) source[offset + TimeZoneOffsetOffset];

            // Dates take two bytes here (26 to 27, with the name starting at 28), while the
            // DateTime fields further on take four.
            InstrumentCalibrationDate = source.GetDateFromArray(offset + InstrumentCalibrationDateOffset);

            // A fixed 32-byte field; trailing NULs and spaces are trimmed, so a name that really
            // ends in spaces does not round-trip unchanged.
            Sensor1Name = Encoding.UTF8.GetString(source, offset + Sensor1NameOffset, 32).Trim('\0', ' ');
            // Temperature limits take three bytes each, for example high at 60 to 62 and low at 63
            // to 65; trim takes two, at 66 to 67.
            Sensor1HighLimit = TemperatureStorage.FromArray(source, offset + Sensor1HighLimitOffset);
            Sensor1LowLimit = TemperatureStorage.FromArray(source, offset + Sensor1LowLimitOffset);
            Sensor1Trim = TrimStorage.FromArray(source, offset + Sensor1TrimOffset);
            Sensor1TrimSetAt = source.GetDateFromArray(offset + Sensor1TrimSetAtOffset);

            // Each stored reading is a 7-byte block (70, 77, 84), copied out because
            // StoredLoggerReading takes its own array rather than an offset.
            var sensor1LastReadingArray = new byte[7];
            Array.Copy(source, offset + Sensor1LastReadingOffset, sensor1LastReadingArray, 0, 7);
            Sensor1LastReading = new StoredLoggerReading(sensor1LastReadingArray);

            var sensor1MaximumArray = new byte[7];
            Array.Copy(source, offset + Sensor1MaximumOffset, sensor1MaximumArray, 0, 7);
            Sensor1Maximum = new StoredLoggerReading(sensor1MaximumArray);

            var sensor1MinimumArray = new byte[7];
            Array.Copy(source, offset + Sensor1MinimumOffset, sensor1MinimumArray, 0, 7);
            Sensor1Minimum = new StoredLoggerReading(sensor1MinimumArray);

            // Counts are 4 bytes and delays 2, in BitConverter's native byte order, which is the
            // same order GetBytes writes.
            Sensor1HighAlarmCount = BitConverter.ToUInt32(source, offset + Sensor1HighAlarmCountOffset);
            Sensor1LowAlarmCount = BitConverter.ToUInt32(source, offset + Sensor1LowAlarmCountOffset);
            Sensor1ThisTimeAlarmDelay = BitConverter.ToUInt16(source, offset + Sensor1ThisTimeAlarmDelayOffset);
            Sensor1ThisLogAlarmDelay = BitConverter.ToUInt16(source, offset + Sensor1ThisLogAlarmDelayOffset);

            // Sensor 2 repeats the sensor 1 layout shifted by 75 bytes, 103 - 28; any change to
            // one block's sizes must be made in both.
            Sensor2Name = Encoding.UTF8.GetString(source, offset + Sensor2NameOffset, 32).Trim('\0', ' ');
            Sensor2HighLimit = TemperatureStorage.FromArray(source, offset + Sensor2HighLimitOffset);
            Sensor2LowLimit = TemperatureStorage.FromArray(source, offset + Sensor2LowLimitOffset);
            Sensor2Trim = TrimStorage.FromArray(source, offset + Sensor2TrimOffset);
            Sensor2TrimSetAt = source.GetDateFromArray(offset + Sensor2TrimSetAtOffset);

            var sensor2LastReadingArray = new byte[7];
            Array.Copy(source, offset + Sensor2LastReadingOffset, sensor2LastReadingArray, 0, 7);
            Sensor2LastReading = new StoredLoggerReading(sensor2LastReadingArray);

            var sensor2MaximumArray = new byte[7];
            Array.Copy(source, offset + Sensor2MaximumOffset, sensor2MaximumArray, 0, 7);
            Sensor2Maximum = new StoredLoggerReading(sensor2MaximumArray);

            var sensor2MinimumArray = new byte[7];
            Array.Copy(source, offset + Sensor2MinimumOffset, sensor2MinimumArray, 0, 7);
            Sensor2Minimum = new StoredLoggerReading(sensor2MinimumArray);

            Sensor2HighAlarmCount = BitConverter.ToUInt32(source, offset + Sensor2HighAlarmCountOffset);
            Sensor2LowAlarmCount = BitConverter.ToUInt32(source, offset + Sensor2LowAlarmCountOffset);
            Sensor2ThisTimeAlarmDelay = BitConverter.ToUInt16(source, offset + Sensor2ThisTimeAlarmDelayOffset);
            Sensor2ThisLogAlarmDelay = BitConverter.ToUInt16(source, offset + Sensor2ThisLogAlarmDelayOffset);
            // The trim password is a fixed 9-byte field at 178 to 186, and the same NUL and space
            // trimming applies as for the names.
            TrimPassword = Encoding.UTF8.GetString(source, offset + TrimPasswordOffset, 9).Trim('\0', ' ');

            LogIntervalInSeconds = BitConverter.ToUInt16(source, offset + LogIntervalInSecondsOffset);
            // The nullable DateTime fields take four bytes here, as at 189 to 192 and 233 to 236;
            // how null is encoded is left to the array extension.
            LogStartedAt = source.GetDateTimeFromArray(offset + LogStartedAtOffset);
            LoggerStatus = source[offset + LoggerStatusOffset];
            TotalNumberOfReadingsStored = BitConverter.ToUInt32(source, offset + TotalNumberOfReadingsStoredOffset);
            CalibrationInformation = new byte[34];
            Array.Copy(source, offset + CalibrationInformationOffset, CalibrationInformation, 0, 34);
            SignalStrength = source[offset + SignalStrengthOffset];
            EarliestReadingStored = source.GetDateTimeFromArray(offset + EarliestReadingStoredOffset);
            LatestReadingStored = source.GetDateTimeFromArray(offset + LatestReadingStoredOffset);
            TransmitIntervalInSeconds = BitConverter.ToUInt16(source, offset + TransmitIntervalInSecondsOffset);
            // RequestID occupies bytes 243 to 258 and uses the Guid byte-array layout, which is
            // the same layout ToByteArray produces in GetBytes.
            Array.Copy(source, RequestIDOffset + offset, requestId, 0, 16);
            RequestID = new Guid(requestId);

            // The last byte, 259, makes PacketSize 260; the cast does not reject values that have
            // no matching LoggerStartStopMode member.
            StartStop = (LoggerStartStopMode) source[offset + StartStopModeOffset];

        }

        /// <summary>
        /// Constructor
        /// </summary>
        public GetDeviceInformationPacket()
        {
            // These fixed-size arrays let GetBytes copy 4, 4 and 34 elements out of a default
            // instance; if they are replaced with shorter arrays, GetBytes throws.
            FirmwareVersion = new byte[4];
            WifiModule_NWP_Version = new UInt32[4];
            CalibrationInformation = new byte[34];
        }

        #endregion

        #region Constants

        /// <summary>
        /// Offsets are relative to the start of the packet. Each one equals the previous offset
        /// plus that field's width, so resizing one field shifts every field after it, and
        /// PacketSize must change with them.
        /// </summary>
        private const int PacketTypeOffset = 0;
        private const int SensorTypesOffset = 1;
        private const int InstrumentSettingsOffset = 2;
        private const int InstrumentSettings2Offset = 3;
        private const int BatteryLevelOffset = 4;
        private const int FirmwareVersionOffset = 5;
        private const int WifiModule_NWP_VersionOffset = 9;
        private const int TimeZoneOffsetOffset = 25;
        private const int InstrumentCalibrationDateOffset = 26;
        private const int Sensor1NameOffset = 28;
        private const int Sensor1HighLimitOffset = 60;
        private const int Sensor1LowLimitOffset = 63;
        private const int Sensor1TrimOffset = 66;
        private const int Sensor1TrimSetAtOffset = 68;
        private const int Sensor1LastReadingOffset = 70;
        private const int Sensor1MaximumOffset = 77;
        private const int Sensor1MinimumOffset = 84;
        private const int Sensor1HighAlarmCountOffset = 91;
        private const int Sensor1LowAlarmCountOffset = 95;
        private const int Sensor1ThisTimeAlarmDelayOffset = 99;
        private const int Sensor1ThisLogAlarmDelayOffset = 101;
        private const int Sensor2NameOffset = 103;
        private const int Sensor2HighLimitOffset = 135;
        private const int Sensor2LowLimitOffset = 138;
        private const int Sensor2TrimOffset = 141;
        private const int Sensor2TrimSetAtOffset = 143;
        private const int Sensor2LastReadingOffset = 145;
        private const int Sensor2MaximumOffset = 152;
        private const int Sensor2MinimumOffset = 159;
        private const int Sensor2HighAlarmCountOffset = 166;
        private const int Sensor2LowAlarmCountOffset = 170;
        private const int Sensor2ThisTimeAlarmDelayOffset = 174;
        private const int Sensor2ThisLogAlarmDelayOffset = 176;
        private const int TrimPasswordOffset = 178;
        private const int LogIntervalInSecondsOffset = 187;
        private const int LogStartedAtOffset = 189;
        private const int LoggerStatusOffset = 193;
        private const int TotalNumberOfReadingsStoredOffset = 194;
        private const int CalibrationInformationOffset = 198;
        private const int SignalStrengthOffset = 232;
        private const int EarliestReadingStoredOffset = 233;
        private const int LatestReadingStoredOffset = 237;
        private const int TransmitIntervalInSecondsOffset = 241;
        private const int RequestIDOffset = 243;
        private const int StartStopModeOffset = 259;

        #endregion

        #region Static Properties

        /// <summary>
        /// Gets the size of the packet
        /// </summary>
        public static new int PacketSize { get { return 260; } }

        /// <summary>
        /// Gets the packet type of the packet
        /// </summary>
        public static new byte PacketNo { get { return 0x01; } }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the serial number
        /// </summary>
        public byte[] SerialNumber { get; set; }

        /// <summary>
        /// Gets or sets the packet type, this is always 0x01
        /// </summary>
        public byte PacketType { get; set; }

        /// <summary>
        /// Gets or sets the sensor types found within the logger.
        /// </summary>
        public SensorTypes SensorTypes { get; set; }

        /// <summary>
        /// Gets or sets the instrument settings
        /// </summary>
        public InstrumentSettings InstrumentSettings { get; set; }

        /// <summary>
        /// Gets or sets the instrument settings part 2
        /// </summary>
        public InstrumentSettings2 InstrumentSettings2 { get; set; }

        /// <summary>
        /// Gets or sets the battery level
        /// </summary>
        public byte BatteryLevel { get; set; }

        /// <summary>
        /// Gets or sets the firmware version, should be at least 4 bytes long
        /// </summary>
        public byte[] FirmwareVersion { get; set; }

        /// <summary>
        /// Holds four values, serialised as 16 bytes at offset 9.
        /// </summary>
        public uint[] WifiModule_NWP_Version  { get; set; }

        /// <summary>
        /// Gets or sets the timezone offset
        /// </summary>
        public sbyte TimeZoneOffset { get; set; }

        /// <summary>
        /// Gets or sets the instrument calibration date
        /// </summary>
        public DateTime InstrumentCalibrationDate { get; set; }

        /// <summary>
        /// Gets or sets the sensor 1 name
        /// </summary>        
        public string Sensor1Name { get; set; }

        /// <summary>
        /// Gets or sets the sensor 1 high limit
        /// </summary>
        public TemperatureStorage Sensor1HighLimit { get; set; }

        /// <summary>
        /// Gets or sets the sensor 1 low limit
        /// </summary>
        public TemperatureStorage Sensor1LowLimit { get; set; }

        /// <summary>
        /// Gets or sets the current level of sensor 1 trim
        /// </summary>
        public TrimStorage Sensor1Trim { get; set; }

        /// <summary>
        /// Gets or sets when sensor 1 was last trimmed
        /// </summary>
        public DateTime Sensor1TrimSetAt { get; set; }

        /// <summary>
        /// Gets or sets the most recent sensor 1 reading
        /// </summary>
        public StoredLoggerReading Sensor1LastReading { get; set; }

        /// <summary>
        /// Gets or sets whether the data has been started or stopped
        /// </summary>
        public LoggerStartStopMode StartStop { get; set; }

        /// <summary>
        /// Gets or sets the sensor 1 maximum since last reset
        /// </summary>
        public StoredLoggerReading Sensor1Maximum { get; set; }

        /// <summary>
        /// Gets or sets the sensor 1 minimum since last reset
        /// </summary>
        public StoredLoggerReading Sensor1Minimum { get; set; }

        /// <summary>
        /// Gets or sets the number of times an high alarm has been triggered for sensor 1 over the lifetime of the unit
        /// </summary>
        public uint Sensor1HighAlarmCount { get; set; }

        /// <summary>
        /// Gets or sets the number of times an low alarm has been triggered for sensor 1 over the lifetime of the unit
        /// </summary>
        public uint Sensor1LowAlarmCount { get; set; }

        /// <summary>
        /// Gets or sets the delay until this time alarm is active for sensor 1
        /// </summary>
        public ushort Sensor1ThisTimeAlarmDelay { get; set; }

        /// <summary>
        /// Gets or sets the delay until next log alarm is active for sensor 1
        /// </summary>
        public ushort Sensor1ThisLogAlarmDelay { get; set; }

        /// <summary>
        /// Gets or sets the sensor 2 name
        /// </summary>
        public string Sensor2Name { get; set; }

        /// <summary>
        /// Gets or sets the sensor 2 high limit
        /// </summary>
        public TemperatureStorage Sensor2HighLimit { get; set; }

        /// <summary>
        /// Gets or sets the sensor 2 low limit
        /// </summary>
        public TemperatureStorage Sensor2LowLimit { get; set; }

        /// <summary>
        /// Gets or sets the current level of sensor 2 trim
        /// </summary>
        public TrimStorage Sensor2Trim { get; set; }

        /// <summary>
        /// Gets or sets when sensor 2 was last trimmed
        /// </summary>
        public DateTime Sensor2TrimSetAt { get; set; }

        /// <summary>
        /// Gets or sets the most recent sensor 2 reading
        /// </summary>
        public StoredLoggerReading Sensor2LastReading { get; set; }

        /// <summary>
        /// Gets or sets the sensor 2 maximum since last reset
        /// </summary>
        public StoredLoggerReading Sensor2Maximum { get; set; }

        /// <summary>
        /// Gets or sets the sensor 2 minimum since last reset
        /// </summary>
        public StoredLoggerReading Sensor2Minimum { get; set; }

        /// <summary>
        /// Gets or sets the number of times an high alarm has been triggered for sensor 2 over the lifetime of the unit
        /// </summary>
        public uint Sensor2HighAlarmCount { get; set; }

        /// <summary>
        /// Gets or sets the number of times an low alarm has been triggered for sensor 2 over the lifetime of the unit
        /// </summary>
        public uint Sensor2LowAlarmCount { get; set; }

        /// <summary>
        /// Gets or sets the delay until this time alarm is active for sensor 2
        /// </summary>
        public ushort Sensor2ThisTimeAlarmDelay { get; set; }

        /// <summary>
        /// Gets or sets the delay until next log alarm is active for sensor 2
        /// </summary>
        public ushort Sensor2ThisLogAlarmDelay { get; set; }

        /// <summary>
        /// Gets or sets the trim password
        /// </summary>
        public string TrimPassword { get; set; }

        /// <summary>
        /// Gets or sets the log interval in seconds
        /// </summary>
        public ushort LogIntervalInSeconds { get; set; }

        /// <summary>
        /// Gets or sets when the data logger was started
        /// </summary>
        public DateTime? LogStartedAt { get; set; }

        /// <summary>
        /// Gets or sets the logger status
        /// </summary>
        public byte LoggerStatus { get; set; }

        /// <summary>
        /// Gets or sets the total number of readings currently stored in the device
        /// </summary>
        public uint TotalNumberOfReadingsStored { get; set; }

        /// <summary>
        /// Gets or sets the calibration information
        /// </summary>
        public byte[] CalibrationInformation { get; set; }

        /// <summary>
        /// Gets or sets the signal strength
        /// </summary>
        public byte SignalStrength { get; set; }

        /// <summary>
        /// Gets or sets when the earliest reading stored was
        /// </summary>
        public DateTime? EarliestReadingStored { get; set; }

        /// <summary>
        /// Gets or sets when the last reading stored
        /// </summary>
        public DateTime? LatestReadingStored { get; set; }

        /// <summary>
        /// Gets or sets the transmit data interval in seconds, used by the logger to determine the update periods
        /// </summary>
        public ushort TransmitIntervalInSeconds { get; set; }

        /// <summary>
        /// gets or sets the Request ID relating to this packet
        /// </summary>
        public override Guid RequestID { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the byte representation of the packet ready for transmitting
        /// </summary>
        /// <returns>byte array</returns>
        public override byte[] GetBytes()
        {
            // String fields use this scratch buffer. Names over 32 bytes and passwords over 9 are
            // cut off, and shorter ones are left zero-padded. Cutting at a byte count can split a
            // multi-byte UTF-8 character.
            byte[] itemArray = null;
            var result = new byte[PacketSize];

            // PacketType is written exactly as set, not forced to PacketNo, so a default instance
            // goes out with type 0.
            result[PacketTypeOffset] = PacketType;

            result[SensorTypesOffset] = (byte)SensorTypes;
            result[InstrumentSettingsOffset] = (byte)InstrumentSettings;
            result[InstrumentSettings2Offset] = InstrumentSettings2.AsByte();

            result[BatteryLevelOffset] = BatteryLevel;

            Array.Copy(FirmwareVersion, 0, result, FirmwareVersionOffset, 4);

            for (int x = 0; x < 4;  x++)
            {
                // copy UInt32 Wifi versions
                Array.Copy(BitConverter.GetBytes(WifiModule_NWP_Version[x]), 0, result, WifiModule_NWP_VersionOffset + (x * 4), 4);

            }

            result[TimeZoneOffsetOffset] = (byte)TimeZoneOffset;
            result.SetDateToArray(InstrumentCalibrationDateOffset, InstrumentCalibrationDate);

            // UTF8.GetBytes throws on a null name, and the same holds for Sensor2Name and
            // TrimPassword, so these must be set before calling GetBytes.
            itemArray = Encoding.UTF8.GetBytes(Sensor1Name);
            Array.Copy(itemArray, 0, result, Sensor1NameOffset, (itemArray.Length > 32) ? 32 : itemArray.Length);

            // The TemperatureStorage, TrimStorage and StoredLoggerReading properties have no
            // default in the constructor and must be assigned first, or GetBytes throws.
            Array.Copy(Sensor1HighLimit.GetBytes(), 0, result, Sensor1HighLimitOffset, 3);
            Array.Copy(Sensor1LowLimit.GetBytes(), 0, result, Sensor1LowLimitOffset, 3);
            Array.Copy(Sensor1Trim.GetBytes(), 0, result, Sensor1TrimOffset, 2);

            result.SetDateToArray(Sensor1TrimSetAtOffset, Sensor1TrimSetAt);
            Array.Copy(Sensor1LastReading.GetByteRepresentation(), 0, result, Sensor1LastReadingOffset, 7);
            Array.Copy(Sensor1Maximum.GetByteRepresentation(), 0, result, Sensor1MaximumOffset, 7);
            Array.Copy(Sensor1Minimum.GetByteRepresentation(), 0, result, Sensor1MinimumOffset, 7);

            Array.Copy(BitConverter.GetBytes(Sensor1HighAlarmCount), 0, result, Sensor1HighAlarmCountOffset, 4);
            Array.Copy(BitConverter.GetBytes(Sensor1LowAlarmCount), 0, result, Sensor1LowAlarmCountOffset, 4);
            Array.Copy(BitConverter.GetBytes(Sensor1ThisTimeAlarmDelay), 0, result, Sensor1ThisTimeAlarmDelayOffset, 2);
            Array.Copy(BitConverter.GetBytes(Sensor1ThisLogAlarmDelay), 0, result, Sensor1ThisLogAlarmDelayOffset, 2);

            itemArray = Encoding.UTF8.GetBytes(Sensor2Name);
            Array.Copy(itemArray, 0, result, Sensor2NameOffset, (itemArray.Length > 32) ? 32 : itemArray.Length);

            Array.Copy(Sensor2HighLimit.GetBytes(), 0, result, Sensor2HighLimitOffset, 3);
            Array.Copy(Sensor2LowLimit.GetBytes(), 0, result, Sensor2LowLimitOffset, 3);
            Array.Copy(Sensor2Trim.GetBytes(), 0, result, Sensor2TrimOffset, 2);

            result.SetDateToArray(Sensor2TrimSetAtOffset, Sensor2TrimSetAt);
            Array.Copy(Sensor2LastReading.GetByteRepresentation(), 0, result, Sensor2LastReadingOffset, 7);
            Array.Copy(Sensor2Maximum.GetByteRepresentation(), 0, result, Sensor2MaximumOffset, 7);
            Array.Copy(Sensor2Minimum.GetByteRepresentation(), 0, result, Sensor2MinimumOffset, 7);

            Array.Copy(BitConverter.GetBytes(Sensor2HighAlarmCount), 0, result, Sensor2HighAlarmCountOffset, 4);
            Array.Copy(BitConverter.GetBytes(Sensor2LowAlarmCount), 0, result, Sensor2LowAlarmCountOffset, 4);
            Array.Copy(BitConverter.GetBytes(Sensor2ThisTimeAlarmDelay), 0, result, Sensor2ThisTimeAlarmDelayOffset, 2);
            Array.Copy(BitConverter.GetBytes(Sensor2ThisLogAlarmDelay), 0, result, Sensor2ThisLogAlarmDelayOffset, 2);

            itemArray = Encoding.UTF8.GetBytes(TrimPassword);
            Array.Copy(itemArray, 0, result, TrimPasswordOffset, (itemArray.Length > 9) ? 9 : itemArray.Length);

            Array.Copy(BitConverter.GetBytes(LogIntervalInSeconds), 0, result, LogIntervalInSecondsOffset, 2);
            result.SetDateTimeToArray(LogStartedAtOffset, LogStartedAt);
            result[LoggerStatusOffset] = LoggerStatus;
            Array.Copy(BitConverter.GetBytes(TotalNumberOfReadingsStored), 0, result, TotalNumberOfReadingsStoredOffset, 4);
            Array.Copy(CalibrationInformation, 0, result, CalibrationInformationOffset, 34);
            result[SignalStrengthOffset] = SignalStrength;
            result.SetDateTimeToArray(EarliestReadingStoredOffset, EarliestReadingStored);
            result.SetDateTimeToArray(LatestReadingStoredOffset, LatestReadingStored);
            Array.Copy(BitConverter.GetBytes(TransmitIntervalInSeconds), 0, result, TransmitIntervalInSecondsOffset, 2);

            // A Guid's ToByteArray is always 16 bytes, which matches the 243 to 258 slot read by
            // the parsing constructor.
            Array.Copy(RequestID.ToByteArray(), 0, result, RequestIDOffset, 16);
            result[StartStopModeOffset] = (byte) StartStop;

            return result;
        }

        #endregion
    }
}
