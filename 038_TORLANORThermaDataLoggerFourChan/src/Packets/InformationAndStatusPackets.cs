/*
 * Decodes and encodes the instrument status packet, a fixed byte layout. It holds the firmware
 * version, battery level, logger state, start countdown, reading and log counts, log start time,
 * two four-input reading blocks, a cold-junction reading and the sensor type. The static
 * constructor records each field's offset, label and width in PacketInformation. The byte-array
 * constructor reads fields relative to a caller-supplied offset. GetBytes writes them into a new
 * array starting at zero, so a packet parsed from a larger buffer serialises as a standalone
 * packet.
 */
namespace TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets
{
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// Logger state byte values, where the later members are alias names sharing those values. Value
  /// 0x09 has no name, so casting an unrecognised status byte gives an unnamed enum value rather
  /// than an error. Because several names share each value, ToString may return any one of the
  /// aliases.
  /// </summary>
  public enum LoggerStatusEnum
  {
    Unknown = 0x00,
    Configured = 0x01,
    WaitingToStartDelayed = 0x02,
    WaitingToStartTimedStart = 0x03,
    WaitingToStartManuallyOrBySoftware = 0x04,
    Logging = 0x05,
    StoppedManually = 0x06,
    StoppedTimedEnd = 0x07,
    StoppedFull = 0x08,
    StoppedAtQuantityRequested = 0x0A,

    logging = Logging,
    LoggingInProgress = Logging,
    Started = Logging,
    logEndedByCommand = StoppedManually,
    ManualStoppedByUser = StoppedManually,
    Stopped = StoppedManually,
    logEndedByTimeReached = StoppedTimedEnd,
    AutomaticLoggingComplete = StoppedTimedEnd,
    logEndedByMemoryFull = StoppedFull,
    LoggingStoppedMemoryFull = StoppedFull,
    logFilledAndStopped = StoppedAtQuantityRequested,
    waitForManualOrTime = WaitingToStartManuallyOrBySoftware,
    ManualWaitingToStart = WaitingToStartManuallyOrBySoftware,
    PreStart = WaitingToStartManuallyOrBySoftware,
    waitForTemperatureReach = WaitingToStartDelayed,
    InStartDelay = WaitingToStartDelayed,
    InProgressOfTimedDelay = WaitingToStartDelayed,
    AutomaticWaitingToStart = WaitingToStartTimedStart,
    readyToStartNow = Configured,
    ConfigurationOk = Configured,
    beingConfigured = Unknown,
    NoConfiguration = Unknown,
    NoLoggingInProgress = StoppedManually,
    ManualStoppedTimeoutExpired = StoppedAtQuantityRequested,
    BadBatteryPreStart = WaitingToStartManuallyOrBySoftware,
    PreferenceBatteryPreStart = WaitingToStartManuallyOrBySoftware,
    LowBatteryPreStart = WaitingToStartManuallyOrBySoftware,
  }
  public class InstrumentStatusPacket: PacketBase
  {
    /// <summary>
    /// Each offset is the previous offset plus that field's width, e.g. battery at 1 + 4 = 5 after
    /// the four version bytes. The resulting offsets are status 6, countdown 7, readings 11, start
    /// time 15, live readings 21, logs 34, CJC 38, sensor type 40 and last readings 41, so the
    /// layout spans bytes 0 to 53. Inserting a field means shifting every later sum.
    /// </summary>
    private static int _FirmwareVersionOffset = 1;
    private static int _BatteryLevelOffset = 1 + 4;
    private static int _LoggerStatusOffset = 1 + 4 + 1;
    private static int _InstrumentWillStartInSOffset = 1 + 4 + 1 + 1;
    private static int _NumberOfReadingsOffset = 1 + 4 + 1 + 1 + 4 ;
    private static int _LogStartedAtOffset = 1 + 4 + 1 + 1 + 4 + 4;
    private static int _LiveReadingOffset = 1 + 4 + 1 + 1 + 4 + 4 + 6;
    private static int _NumberOfLogsOffset = 1 + 4 + 1 + 1 + 4 + 4 + 6 + 13;
    private static int _CJCReadingOffset = 1 + 4 + 1 + 1 + 4 + 4 + 6 + 13 + 4 ;
    private static int _SensorTypeOffset = 1 + 4 + 1 + 1 + 4 + 4 + 6 + 13 + 4 + 2;
    private static int _LastReadingOffset = 1 + 4 + 1 + 1 + 4 + 4 + 6 + 13 + 4 + 2 + 1;

    /// <summary>
    /// Offset, label and width entries filled once by the static constructor; the public list is
    /// shared by all instances.
    /// </summary>
    public static List<PacketMemberMetaInformation> PacketInformation = new List<PacketMemberMetaInformation>();


    static InstrumentStatusPacket()
    {
      PacketBase.AddMetaInformation(InstrumentStatusPacket.PacketInformation, PacketBase._PacketNumberOffset, "Packet Number", 1);
      PacketBase.AddMetaInformation(InstrumentStatusPacket.PacketInformation, _FirmwareVersionOffset, "Firmware Version", 4);
      PacketBase.AddMetaInformation(InstrumentStatusPacket.PacketInformation, _BatteryLevelOffset, "Battery level", 1);
      PacketBase.AddMetaInformation(InstrumentStatusPacket.PacketInformation, _LoggerStatusOffset, "Logger Status", 1);
      PacketBase.AddMetaInformation(InstrumentStatusPacket.PacketInformation, _InstrumentWillStartInSOffset, "Instrument will start in (s)", 4);
      PacketBase.AddMetaInformation(InstrumentStatusPacket.PacketInformation, _NumberOfReadingsOffset, "Total Log Readings", 4);
      PacketBase.AddMetaInformation(InstrumentStatusPacket.PacketInformation, _LogStartedAtOffset, "Current Log Started At", 6);
      PacketBase.AddMetaInformation(InstrumentStatusPacket.PacketInformation, _LiveReadingOffset, "Live Readings", 13);
      PacketBase.AddMetaInformation(InstrumentStatusPacket.PacketInformation, _NumberOfLogsOffset, "Number of Logs", 4);
      PacketBase.AddMetaInformation(InstrumentStatusPacket.PacketInformation, _CJCReadingOffset, "CJC Live Reading", 2);
      PacketBase.AddMetaInformation(InstrumentStatusPacket.PacketInformation, _SensorTypeOffset, "Sensor Type", 1);
      PacketBase.AddMetaInformation(InstrumentStatusPacket.PacketInformation, _LastReadingOffset, "Last Reaindgs", 13);
    }

    /// <summary>
    /// Defaults for a packet built in code: the firmware version comes from the entry assembly,
    /// every live and last reading is TemperatureStorage.Error, and CJC is zero until the caller
    /// fills them.
    /// </summary>
    internal InstrumentStatusPacket()
    {
      this.FirmwareVersion = System.Reflection.Assembly.GetEntryAssembly().GetName().Version;
      this.Sensor1Live = Types.TemperatureStorage.Error;
      this.Sensor2Live = Types.TemperatureStorage.Error;
      this.Sensor3Live = Types.TemperatureStorage.Error;
      this.Sensor4Live = Types.TemperatureStorage.Error;
      
      this.Sensor1Last = Types.TemperatureStorage.Error;
      this.Sensor2Last = Types.TemperatureStorage.Error;
      this.Sensor3Last = Types.TemperatureStorage.Error;
      this.Sensor4Last = Types.TemperatureStorage.Error;
      
      this.CJCLive = 0;
    }

    /// <summary>
    /// Parses a packet that begins at offset inside source, adding offset to every field position.
    /// Source must hold the whole layout past offset, or reading throws. Multi-byte counters go
    /// through BitConverter, so they follow the host's byte order.
    /// </summary>
    public InstrumentStatusPacket(byte[] source, int offset)
      : base(source, offset)
    {
      this.FirmwareVersion = source.GetVersionFromArray(offset + _FirmwareVersionOffset);
      this.BatteryLevel = source[offset + _BatteryLevelOffset];
      // No range check: an undefined status byte is kept as an unnamed LoggerStatusEnum value.
      this.InstrumentStatus = (LoggerStatusEnum)source[offset + _LoggerStatusOffset];
      // A four-byte unsigned count of seconds, e.g. 90 becomes a TimeSpan of 1 minute 30 seconds.
      this.InstrumentStartsIn = TimeSpan.FromSeconds(Convert.ToDouble(BitConverter.ToUInt32(source, offset + _InstrumentWillStartInSOffset)));
      this.TotalLogReadings = BitConverter.ToUInt32(source, offset + _NumberOfReadingsOffset);
      this.CurrentLogStartedAt = source.GetDateTimeFromArray(offset + _LogStartedAtOffset);

      // The 13-byte block at the live-reading offset is decoded as a SavedReading; only its four
      // input readings are kept.
      var tempReading = new SavedReading(source, offset + _LiveReadingOffset);
      this.Sensor1Live = tempReading.Input1Reading;
      this.Sensor2Live = tempReading.Input2Reading;
      this.Sensor3Live = tempReading.Input3Reading;
      this.Sensor4Live = tempReading.Input4Reading;
      
      this.CJCLive = BitConverter.ToUInt16(source, offset + _CJCReadingOffset);
      this.NumberOfLogs = BitConverter.ToUInt32(source, offset + _NumberOfLogsOffset);
      // An unchecked cast like the status byte, so unknown sensor codes survive as unnamed values.
      this.SensorType = (SensorTypeEnum)source[offset + _SensorTypeOffset];
      
      var tempLastReading = new SavedReading(source, offset + _LastReadingOffset);
      this.Sensor1Last = tempLastReading.Input1Reading;
      this.Sensor2Last = tempLastReading.Input2Reading;
      this.Sensor3Last = tempLastReading.Input3Reading;
      this.Sensor4Last = tempLastReading.Input4Reading;
    }

    public override uint PacketSize
    {
      get
      {
        return PacketSizes.InstrumentStatusPacket;
      }
    }

    public override byte PacketNo
    {
      get
      {
        return PacketNumbers.InstrumentStatusPacket;
      }
    }

    public Version FirmwareVersion { get; internal set; }

    public byte BatteryLevel { get; internal set; }

    public LoggerStatusEnum InstrumentStatus { get; internal set; }

    public TimeSpan InstrumentStartsIn { get; internal set; }

    public uint TotalLogReadings { get; internal set; }

    public uint NumberOfLogs { get; internal set; }

    public DateTime? CurrentLogStartedAt { get; internal set; }

    public Types.TemperatureStorage Sensor1Live { get; internal set; }

    public Types.TemperatureStorage Sensor2Live { get; internal set; }

    public Types.TemperatureStorage Sensor3Live { get; internal set; }

    public Types.TemperatureStorage Sensor4Live { get; internal set; }

    public Types.TemperatureStorage Sensor1Last { get; internal set; }

    public Types.TemperatureStorage Sensor2Last { get; internal set; }

    public Types.TemperatureStorage Sensor3Last { get; internal set; }

    public Types.TemperatureStorage Sensor4Last { get; internal set; }

    public ushort CJCLive { get; internal set; }

    public SensorTypeEnum SensorType { get; internal set; }

    /// <summary>
    /// Serialises at offset zero into an array of PacketSize bytes, and bytes outside the layout
    /// stay zero. Values are narrowed without checks: each version component is cast to a byte, and
    /// the countdown's TotalSeconds is cast to uint, dropping any fraction (12.9 s is written as
    /// 12).
    /// </summary>
    public override byte[] GetBytes()
    {
      var output = new byte[PacketSize];
      output[PacketBase._PacketNumberOffset] = this.PacketNo;
      output[_FirmwareVersionOffset] = (byte)this.FirmwareVersion.Major;
      output[_FirmwareVersionOffset + 1] = (byte)this.FirmwareVersion.Minor;
      output[_FirmwareVersionOffset + 2] = (byte)this.FirmwareVersion.Build;
      output[_FirmwareVersionOffset + 3] = (byte)this.FirmwareVersion.Revision;
      output[_BatteryLevelOffset] = this.BatteryLevel;
      output[_LoggerStatusOffset] = (byte)this.InstrumentStatus;
      
      Array.Copy(BitConverter.GetBytes((uint)this.InstrumentStartsIn.TotalSeconds), 0, output, _InstrumentWillStartInSOffset, 4);
      Array.Copy(BitConverter.GetBytes(this.TotalLogReadings), 0, output, _NumberOfReadingsOffset, 4);
      Array.Copy(BitConverter.GetBytes(this.NumberOfLogs), 0, output, _NumberOfLogsOffset, 4);
      
      output.SetDateTimeToArray(_LogStartedAtOffset, this.CurrentLogStartedAt);
      
      // Reuses SavedReading serialisation for the live readings and copies only the first 13 bytes
      // (4 * 3 + 1). The LogNumber and ReadingTime set here reach the packet only if SavedReading
      // places them within those bytes.
      Array.Copy(((SavedReading)new SavedReading() { Input1Reading = this.Sensor1Live, Input2Reading = this.Sensor2Live, Input3Reading = this.Sensor3Live, Input4Reading = this.Sensor4Live, LogNumber = 0, ReadingTime = DateTime.Now }).GetBytes(), 0, output, _LiveReadingOffset, 4 * 3 + 1);
      Array.Copy(BitConverter.GetBytes(this.CJCLive), 0, output, _CJCReadingOffset, 2);
      
      output[_SensorTypeOffset] = (byte)this.SensorType;
      // The same 13-byte copy for the last readings, built without LogNumber or ReadingTime.
      Array.Copy(((SavedReading)new SavedReading() { Input1Reading = this.Sensor1Last, Input2Reading = this.Sensor2Last, Input3Reading = this.Sensor3Last, Input4Reading = this.Sensor4Last }).GetBytes(), 0, output, _LastReadingOffset, 4 * 3 + 1);
      
      return output;
    }
  }
}
