/*
 * Decodes and encodes a 181-byte device information packet whose first byte is 94. The parsing
 * constructor checks for null, checks the length from the given offset and checks the packet
 * number, then reads every field at a fixed offset constant. GetBytes writes the same fields back
 * at the same constants, so those constants are the one layout both directions share. Dates the
 * helpers reject become DateTime.MinValue or null. A seven-byte sensor reading that starts with
 * the 222 marker becomes null, and GetBytes writes a null reading back as that marker.
 */
using System;
using TORLANOR.WifiLogger.Packets;
using TORLANOR.WifiLogger.Types;

namespace TORLANOR.WifiLogger.Packets
{
	public class USBGetDeviceInformationPacket : PacketBase
	{
		/// <summary>
		/// Offsets count from the start of the packet, and each field ends where the next begins.
		/// Firmware takes bytes 1–4, the Wi-Fi block 5–48, calibration 49–92, the calibration date
		/// 93–94, readings 7 bytes each and alarm counts 4 bytes each. LogStartedAt takes 177–180,
		/// which gives PacketSize 181.
		/// </summary>
		const int PacketNoOffset = 0;
		const int FirmwareVersionOffset = 1;
		const int WifiModule_VersionOffset = 5;
		const int CalibrationInformationOffset = 49;
		const int InstrumentCalibrationDateOffset = 93;
		const int SensorTypesOffset = 95;
		const int InstrumentSettingsOffset = 96;
		const int InstrumentSettings2Offset = 97;
		const int BatteryVoltsOffset = 98;
		const int LogIntervalInSecondsOffset = 100;
		const int LoggerStatusOffset = 102;
		const int TotalNumberOfReadingsStoredOffset = 103;
		const int SignalStrengthOffset = 107;
		const int EarliestReadingStoredOffset = 108;
		const int LatestReadingStoredOffset = 112;
		const int TransmitIntervalInSecondsOffset = 116;
		const int Sensor1LastReadingOffset = 118;
		const int Sensor1MaximumOffset = 125;
		const int Sensor1MinimumOffset = 132;
		const int Sensor1HighAlarmCountOffset = 139;
		const int Sensor1LowAlarmCountOffset = 143;
		const int Sensor2LastReadingOffset = 147;
		const int Sensor2MaximumOffset = 154;
		const int Sensor2MinimumOffset = 161;
		const int Sensor2HighAlarmCountOffset = 168;
		const int Sensor2LowAlarmCountOffset = 172;
		const int StartStopModeOffset = 176;
		const int LogStartedAtOffset = 177;

		/// <summary>
		/// This property lives only in memory: neither the constructor nor GetBytes reads or writes
		/// it in the packet bytes.
		/// </summary>
		public override Guid RequestID
		{
			get;
			set;
		}

		/// <summary>
		/// The offset lets the packet sit inside a larger buffer. It chains to the parameterless
		/// constructor first, then overwrites every field it parses.
		/// </summary>
		public USBGetDeviceInformationPacket(byte[] source, int offset)
			:this()
		{
			if(source == null)
				throw new ArgumentNullException("source");
			// The check is measured from the offset. For example, with offset 10 the array must
			// hold at least 191 bytes.
			if(source.Length < offset + PacketSize)
				throw new ArgumentOutOfRangeException("source", "Passed array should be at least " + PacketSize + " bytes in length from the offset");
			if(source[offset + PacketNoOffset] != PacketNo)
				throw new ArgumentOutOfRangeException("source", "must be a packet of type " + PacketNo);

			// Four consecutive bytes become major, minor, build and revision, in that order.
			this.FirmwareVersion = new Version(source[offset + FirmwareVersionOffset], source[offset + FirmwareVersionOffset + 1], source[offset + FirmwareVersionOffset + 2], source[offset + FirmwareVersionOffset + 3]);
			this.WifiModule_Version = new byte[44];
			// The 44 bytes are kept raw here. They are also the input for CC3100 at the end of the
			// constructor.
			Array.Copy(source, offset + WifiModule_VersionOffset, this.WifiModule_Version, 0, 44);
			this.CalibrationInformation = new byte[44];
			Array.Copy(source, offset + CalibrationInformationOffset, this.CalibrationInformation, 0, 44);
			// If the two-byte date helper throws ArgumentOutOfRangeException, the calibration date
			// falls back to DateTime.MinValue instead of failing the whole packet.
			try
			{
				this.InstrumentCalibrationDate = source.GetDateFromArray(offset + InstrumentCalibrationDateOffset);
			}
			catch(ArgumentOutOfRangeException)
			{
				this.InstrumentCalibrationDate = DateTime.MinValue;
			}
			// Raw bytes are cast to the enums without range checks, so an unlisted value survives
			// as its number.
			this.SensorTypes = (SensorTypes)source[offset + SensorTypesOffset];
			this.InstrumentSettings = (InstrumentSettings)source[offset + InstrumentSettingsOffset];
			this.InstrumentSettings2 = new InstrumentSettings2(source[offset + InstrumentSettings2Offset]);
			// The voltage is kept as the raw unsigned 16-bit value, with no scaling.
			this.BatteryVolts = BitConverter.ToUInt16(source, offset + BatteryVoltsOffset);
			this.LogIntervalInSeconds = BitConverter.ToUInt16(source, offset + LogIntervalInSecondsOffset);
			this.LoggerStatus = source[offset + LoggerStatusOffset];
			this.TotalNumberOfReadingsStored = BitConverter.ToUInt32(source, offset + TotalNumberOfReadingsStoredOffset);
			this.SignalStrength = source[offset + SignalStrengthOffset];
			// For the two four-byte date-times, an ArgumentOutOfRangeException from the helper
			// leaves the property null, so callers must handle a missing value.
			try
			{
				this.EarliestReadingStored = source.GetDateTimeFromArray(offset + EarliestReadingStoredOffset);
			}
			catch(ArgumentOutOfRangeException)
			{
				this.EarliestReadingStored = null;
			}
			try
			{
				this.LatestReadingStored = source.GetDateTimeFromArray(offset + LatestReadingStoredOffset);
			}
			catch(ArgumentOutOfRangeException)
			{
				this.LatestReadingStored = null;
			}
			this.TransmitIntervalInSeconds = BitConverter.ToUInt16(source, offset + TransmitIntervalInSecondsOffset);
			// A reading counts as absent when its first three bytes are all 222. The other four
			// bytes are not examined. Any other content goes to StoredLoggerReading. The same test
			// repeats for all six readings.
			var lastReading = new byte[7];
			Array.Copy(source, offset + Sensor1LastReadingOffset, lastReading, 0, 7);
			if(lastReading[0] == 222 && lastReading[1] == 222 && lastReading[2] == 222)
			{
				this.Sensor1LastReading = null;
			}
			else
			{
				this.Sensor1LastReading = new StoredLoggerReading(lastReading);
			}
			var max = new byte[7];
			Array.Copy(source, offset + Sensor1MaximumOffset, max, 0, 7);
			if(max[0] == 222 && max[1] == 222 && max[2] == 222)
			{
				this.Sensor1Maximum = null;
			}
			else
			{
				this.Sensor1Maximum = new StoredLoggerReading(max);
			}
			var min = new byte[7];
			Array.Copy(source, offset + Sensor1MinimumOffset, min, 0, 7);
			if(min[0] == 222 && min[1] == 222 && min[2] == 222)
			{
				this.Sensor1Minimum = null;
			}
			else
			{
				this.Sensor1Minimum = new StoredLoggerReading(min);
			}

			// Alarm counts are four-byte unsigned values read with BitConverter, so they use the
			// machine's byte order.
			this.Sensor1HighAlarmCount = BitConverter.ToUInt32(source, offset + Sensor1HighAlarmCountOffset);
			this.Sensor1LowAlarmCount = BitConverter.ToUInt32(source, offset + Sensor1LowAlarmCountOffset);
			var s2LastReading = new byte[7];
			Array.Copy(source, offset + Sensor2LastReadingOffset, s2LastReading, 0, 7);
			if(s2LastReading[0] == 222 && s2LastReading[1] == 222 && s2LastReading[2] == 222)
			{
				this.Sensor2LastReading = null;
			}
			else
			{
				this.Sensor2LastReading = new StoredLoggerReading(s2LastReading);
			}
			var s2max = new byte[7];
			Array.Copy(source, offset + Sensor2MaximumOffset, s2max, 0, 7);
			if(s2max[0] == 222 && s2max[1] == 222 && s2max[2] == 222)
			{
				this.Sensor2Maximum = null;
			}
			else
			{
				this.Sensor2Maximum = new StoredLoggerReading(s2max);
			}
			var s2min = new byte[7];
			Array.Copy(source, offset + Sensor2MinimumOffset, s2min, 0, 7);
			if(s2min[0] == 222 && s2min[1] == 222 && s2min[2] == 222)
			{
				this.Sensor2Minimum = null;
			}
			else
			{
				this.Sensor2Minimum = new StoredLoggerReading(s2min);
			}

			this.Sensor2HighAlarmCount = BitConverter.ToUInt32(source, offset + Sensor2HighAlarmCountOffset);
			this.Sensor2LowAlarmCount = BitConverter.ToUInt32(source, offset + Sensor2LowAlarmCountOffset);
			this.StartStopMode = source[offset + StartStopModeOffset];
			// Unlike the earliest and latest reading times, an unreadable start time becomes
			// DateTime.MinValue rather than null.
			try
			{
				this.LogStartedAt = source.GetDateTimeFromArray(offset + LogStartedAtOffset);
			}
			catch(ArgumentOutOfRangeException)
			{
				this.LogStartedAt = DateTime.MinValue; 
			}
			// CC3100 is derived from the raw Wi-Fi block, and GetBytes does not write it. Changing
			// CC3100 alone therefore does not change the output bytes.
			this.CC3100 = new CC3100_VersionInformation(this.WifiModule_Version, 0);
		}

		/// <summary>
		/// Gives the version and the two 44-byte arrays non-null defaults. The other reference
		/// fields, including InstrumentSettings2, stay null until set.
		/// </summary>
		public USBGetDeviceInformationPacket()
		{
			this.FirmwareVersion = new Version();
			this.WifiModule_Version = new byte[44];
			this.CalibrationInformation = new byte[44];
		}

		/// <summary>
		/// 181 bytes: the last field, LogStartedAt, starts at 177 and spans four bytes.
		/// </summary>
		public static int PacketSize
		{
			get
			{
				return 181;
			}
		}

		/// <summary>
		/// The constructor checks this value at the packet's first byte, and GetBytes writes it
		/// there.
		/// </summary>
		public static byte PacketNo
		{
			get
			{
				return 94;
			}
		}

		public Version FirmwareVersion
		{
			get;
			set;
		}

		/// <summary>
		/// GetBytes copies exactly 44 bytes from this array, so an array shorter than 44 makes
		/// Array.Copy throw.
		/// </summary>
		public byte[] WifiModule_Version
		{
			get;
			set;
		}

		/// <summary>
		/// Like WifiModule_Version, this array must hold at least 44 bytes for GetBytes.
		/// </summary>
		public byte[] CalibrationInformation
		{
			get;
			set;
		}

		public DateTime InstrumentCalibrationDate
		{
			get;
			set;
		}

		public SensorTypes SensorTypes
		{
			get;
			set;
		}

		public InstrumentSettings InstrumentSettings
		{
			get;
			set;
		}

		public InstrumentSettings2 InstrumentSettings2
		{
			get;
			set;
		}

		public ushort BatteryVolts
		{
			get;
			set;
		}

		public ushort LogIntervalInSeconds
		{
			get;
			set;
		}

		public byte LoggerStatus
		{
			get;
			set;
		}

		public uint TotalNumberOfReadingsStored
		{
			get;
			set;
		}

		public byte SignalStrength
		{
			get;
			set;
		}

		/// <summary>
		/// Null when the stored value could not be read as a date-time.
		/// </summary>
		public DateTime? EarliestReadingStored
		{
			get;
			set;
		}

		public DateTime? LatestReadingStored
		{
			get;
			set;
		}

		public ushort TransmitIntervalInSeconds
		{
			get;
			set;
		}

		/// <summary>
		/// Null means the slot held the 222 marker. GetBytes turns null back into that marker.
		/// </summary>
		public StoredLoggerReading Sensor1LastReading
		{
			get;
			set;
		}

		public StoredLoggerReading Sensor1Maximum
		{
			get;
			set;
		}

		public StoredLoggerReading Sensor1Minimum
		{
			get;
			set;
		}

		public uint Sensor1HighAlarmCount
		{
			get;
			set;
		}

		public uint Sensor1LowAlarmCount
		{
			get;
			set;
		}

		public StoredLoggerReading Sensor2LastReading
		{
			get;
			set;
		}

		public StoredLoggerReading Sensor2Maximum
		{
			get;
			set;
		}

		public StoredLoggerReading Sensor2Minimum
		{
			get;
			set;
		}

		public uint Sensor2HighAlarmCount
		{
			get;
			set;
		}

		public uint Sensor2LowAlarmCount
		{
			get;
			set;
		}

		public byte StartStopMode
		{
			get;
			set;
		}

		public DateTime? LogStartedAt
		{
			get;
			set;
		}

		/// <summary>
		/// Built from WifiModule_Version during parsing, starting at that array's index 0.
		/// </summary>
		public CC3100_VersionInformation CC3100
		{
			get;
			set;
		}

		/// <summary>
		/// Returns the 7 bytes for a reading, or the 222 marker for a null reading.
		/// </summary>
		private static byte[] ReadingBytes(StoredLoggerReading reading)
		{
			// The parser tests only the three 222 bytes. The four zeros just fill the seven-byte
			// slot.
			if(reading == null)
				return new byte[] { 222, 222, 222, 0, 0, 0, 0 };
			return reading.GetByteRepresentation();
		}

		#region implemented abstract members of PacketBase

		public override byte[] GetBytes()
		{
			// The array starts zero-filled, and each field below is written at its offset
			// constant, mirroring the parsing constructor.
			var ret = new byte[PacketSize];
			ret[PacketNoOffset] = PacketNo;
			// Version components are cast to byte without a check. A default Version has Build and
			// Revision of -1, which is written as 255.
			ret[FirmwareVersionOffset] = (byte)this.FirmwareVersion.Major;
			ret[FirmwareVersionOffset + 1] = (byte)this.FirmwareVersion.Minor;
			ret[FirmwareVersionOffset + 2] = (byte)this.FirmwareVersion.Build;
			ret[FirmwareVersionOffset + 3] = (byte)this.FirmwareVersion.Revision;
			Array.Copy(this.WifiModule_Version, 0, ret, WifiModule_VersionOffset, 44);
			Array.Copy(this.CalibrationInformation, 0, ret, CalibrationInformationOffset, 44);
			// The date takes two bytes at 93, matching what GetDateFromArray reads.
			ret.SetDateToArray(InstrumentCalibrationDateOffset, this.InstrumentCalibrationDate);
			ret[SensorTypesOffset] = (byte)this.SensorTypes;
			ret[InstrumentSettingsOffset] = (byte)this.InstrumentSettings;
			// InstrumentSettings2 must be set before this call, because the parameterless
			// constructor leaves it null.
			ret[InstrumentSettings2Offset] = this.InstrumentSettings2.AsByte();
			// BitConverter uses the machine's byte order in both directions, so the parse and
			// write round trip matches on the same platform.
			Array.Copy(BitConverter.GetBytes(this.BatteryVolts), 0, ret, BatteryVoltsOffset, 2);
			Array.Copy(BitConverter.GetBytes(this.LogIntervalInSeconds), 0, ret, LogIntervalInSecondsOffset, 2);
			ret[LoggerStatusOffset] = this.LoggerStatus ;
			Array.Copy(BitConverter.GetBytes(this.TotalNumberOfReadingsStored), 0, ret, TotalNumberOfReadingsStoredOffset, 4);
			ret[SignalStrengthOffset] = this.SignalStrength;

			ret.SetDateTimeToArray(EarliestReadingStoredOffset, this.EarliestReadingStored);
			ret.SetDateTimeToArray(LatestReadingStoredOffset, this.LatestReadingStored);
			Array.Copy(BitConverter.GetBytes(this.TransmitIntervalInSeconds), 0, ret, TransmitIntervalInSecondsOffset, 2);

			// A null reading, as set by the 222 marker while parsing, is written back as that
			// marker.
			Array.Copy(ReadingBytes(this.Sensor1LastReading), 0, ret, Sensor1LastReadingOffset, 7);
			Array.Copy(ReadingBytes(this.Sensor1Maximum), 0, ret, Sensor1MaximumOffset, 7);
			Array.Copy(ReadingBytes(this.Sensor1Minimum), 0, ret, Sensor1MinimumOffset, 7);
			Array.Copy(BitConverter.GetBytes(this.Sensor1HighAlarmCount), 0, ret, Sensor1HighAlarmCountOffset, 4);
			Array.Copy(BitConverter.GetBytes(this.Sensor1LowAlarmCount), 0, ret, Sensor1LowAlarmCountOffset, 4);
			Array.Copy(ReadingBytes(this.Sensor2LastReading), 0, ret, Sensor2LastReadingOffset, 7);
			Array.Copy(ReadingBytes(this.Sensor2Maximum), 0, ret, Sensor2MaximumOffset, 7);
			Array.Copy(ReadingBytes(this.Sensor2Minimum), 0, ret, Sensor2MinimumOffset, 7);
			Array.Copy(BitConverter.GetBytes(this.Sensor2HighAlarmCount), 0, ret, Sensor2HighAlarmCountOffset, 4);
			Array.Copy(BitConverter.GetBytes(this.Sensor2LowAlarmCount), 0, ret, Sensor2LowAlarmCountOffset, 4);
			ret[StartStopModeOffset] = this.StartStopMode;
			// A null LogStartedAt is passed to SetDateTimeToArray as is, the same as the two
			// nullable reading times above.
			ret.SetDateTimeToArray(LogStartedAtOffset, this.LogStartedAt);

			return ret;
		}

		#endregion
	}
}
