/*
 * Represents a thermocouple logger's 191-byte configuration block as typed properties, each tagged
 * with a Mapping attribute that places it in the byte array and with component-model attributes
 * (Category, Description, DisplayName, ReadOnly, TypeConverter) for display and editing. The
 * byte-array constructor checks the length, decodes the temperature units from a single bit, and
 * passes the array, those units and WidestLimits to the inherited MapFromArray. The units
 * constructor parses nothing. Default builds a populated sample packet starting from a mostly zero
 * array. Properties with private setters are changed from outside only through the Set methods at
 * the end of the class.
 */
using System;
using System.ComponentModel;
using TORLANOR.ThermaDataStudio.Logging.Thermocouple.BitwiseManipulators;
using TORLANOR.ThermaDataStudio.Logging.Thermocouple.TCLoggerConfigurationBits;

namespace TORLANOR.ThermaDataLogger.Thermocouple
{
    /// <summary>
    /// Units' first Mapping argument is read as its Offset in the byte-array constructor; across
    /// all properties these first arguments run from 0 to 182, and the gap between neighbouring
    /// offsets gives each field's width.
    /// </summary>
    public class ConfigPacket : TCLoggerPacketBase
    {
        /// <summary>
        /// Only Units is assigned; every other property keeps its type default and no byte array is
        /// decoded. The 191 passed to the base matches the length the byte-array constructor
        /// demands.
        /// </summary>
        public ConfigPacket(TCLoggerTemperatureUnits units)
            : base(191)
        {
            Units = units;
        }

        /// <summary>
        /// Construct a logger packet
        /// </summary>
        /// <param name="value">An array of bytes containing the logger configuration</param>
        public ConfigPacket(byte[] value)
            : base(191)
        {
            // Arrays of 190 or 192 bytes are both rejected; a null array fails with
            // NullReferenceException on the Length read before this check can throw.
            if (value.Length != 191)
            {
                throw new ArgumentException("The array of byte passed into this was not 191 bytes in length",
                                            "value");
            }

            // Always 191 here, since any other length has already thrown.
            NumberOfBytesInArray = value.Length;

            // Units is found by its string name through reflection, so renaming the property
            // without changing this string makes GetProperty return null and this line throw.
            object[] attributes = GetType().GetProperty("Units").GetCustomAttributes(typeof (MappingAttribute), false);
            // If Units carries no Mapping attribute, or the cast below yields null, MapFromArray
            // is never called and every property keeps its default.
            if (attributes.Length > 0)
            {
                MappingAttribute unitsMapping = attributes[0] as MappingAttribute;
                if (unitsMapping != null)
                {
                    // Only bit 0 of the Units byte decides the units: 0x05 has bit 0 set and gives
                    // DegreesF, while 0x04 gives DegreesC.
                    TCLoggerTemperatureUnits units = (value[unitsMapping.Offset] & 1) == 1
                                                         ? TCLoggerTemperatureUnits.DegreesF
                                                         : TCLoggerTemperatureUnits.DegreesC;
                    // The units are decoded from the raw byte first because MapFromArray takes
                    // them as an argument, together with WidestLimits as the input type rather
                    // than the LoggerInputType mapped at offset 182.
                    MapFromArray(value, units, ThermoCoupleInputType.WidestLimits);
                }
            }
        }


        /// <summary>
        /// The name of the device
        /// </summary>
        [Mapping(0, 32)]
        [Category("Common")]
        [Description("The name of the device (32 characters)")]
        public String DeviceName { get; set; }

        /// <summary>
        /// Offset 148 is where Default writes six clock bytes (month, day, year minus 2000, hour,
        /// minute, second); LoggerFirmwareVersion starts at 154, right after them.
        /// </summary>
        [TypeConverter(typeof (DateTimeVisualisingConverter))]
        [Mapping(148, MappingAttribute.MappingMode.DateFormatShortArm, MappingAttribute.FailureMode.SetAsNull)]
        [Category("Common")]
        [Description("The real-time-clock value")]
        public Nullable<DateTime> RealTimeClock { get; set; }

        /// <summary>
        /// Sits at 33, directly after the packed flag byte 32; StartStopMode follows at 34.
        /// </summary>
        [Category("Common")]
        [Description("The time zone offset")]
        [Mapping(33)]
        public TimeSpan TimeZoneOffset { get; set; }

#pragma warning disable 612, 618

        /// <summary>
        /// A date-only field at 35; the next mapped offset is 38, leaving it three bytes. Outside
        /// code changes it through SetCalibratonDate.
        /// </summary>
        [Mapping(35, MappingAttribute.MappingMode.DateOnly, MappingAttribute.FailureMode.SetAsNull)]
        [Category("Common")]
        [Description("The calibration date")]
        public Nullable<DateTime> CalibratonDate { get; private set; }

#pragma warning restore 612, 618

        /// <summary>
        /// Stored as uint with four bytes up to 169, but SetNumberOfReadingsValid takes a ushort,
        /// so values above 65535 cannot be set through it.
        /// </summary>
        [Description("The number of readings valid")]
        [Category("Common")]
        [ReadOnly(true)]
        [Mapping(165)]
        public uint NumberOfReadingsValid { get; private set; }

        /// <summary>
        /// The three short-format start and stop dates sit at 38, 44 and 50, six bytes apart, the
        /// same width Default fills for the clock at 148; StartDelayInSeconds follows at 56.
        /// </summary>
        [Mapping(38, MappingAttribute.MappingMode.DateFormatShortArm, MappingAttribute.FailureMode.SetAsNull)]
        [Description("The date/time the log will start automatically at")]
        [TypeConverter(typeof (DateTimeVisualisingConverter))]
        [Category("Start/Stop")]
        public Nullable<DateTime> LogStartsAutomaticallyAt { get; set; }

        [TypeConverter(typeof (DateTimeVisualisingConverter))]
        [Mapping(44, MappingAttribute.MappingMode.DateFormatShortArm, MappingAttribute.FailureMode.SetAsNull)]
        [Category("Start/Stop")]
        [Description("The date/time the log will stop automatically at")]
        public Nullable<DateTime> LogStopsAutomaticallyAt { get; set; }


        /// <summary>
        /// When the log's start time
        /// </summary>
        [Category("Common")]
        [TypeConverter(typeof (DateTimeVisualisingConverter))]
        [Description("The date/time the log started")]
        [Mapping(50, MappingAttribute.MappingMode.DateFormatShortArm, MappingAttribute.FailureMode.SetAsNull)]
        public Nullable<DateTime> LogStartTime { get; set; }

        [Description("The start delay in seconds")]
        [Mapping(56)]
        [Category("Start/Stop")]
        public UInt16 StartDelayInSeconds { get; set; }

        /// <summary>
        /// An eight-long field covering 58 to 65; offset 66 has no property mapped to it, and
        /// LogIntervalInSeconds begins at 67.
        /// </summary>
        [Category("Info")]
        [Description("The trim password")]
        [Mapping(58, 8)]
        public String TrimPassword { get; set; }

        [Mapping(67)]
        [Category("Common")]
        [Description("The log interval in seconds")]
        public UInt16 LogIntervalInSeconds { get; set; }


#pragma warning disable 612, 618

       

        
        /// <summary>
        /// The four alarm counts occupy 169, 171, 173 and 175, two bytes each, and are set from
        /// outside through the matching Set methods, which take ushort.
        /// </summary>
        [Mapping(169)]
        [Category("Input 1")]
        [Description("The High Alarm Count for input 1")]
        public UInt16 Input1HighAlarmCount { get; private set; }

        /// <summary>
        /// Which thermocouple input type the logger uses
        /// </summary>
        [Category("Common")]
        [Description("Which type of logger it is")]
        [Mapping(182)]
        public ThermoCoupleInputType LoggerInputType { get; private set; }


        [Mapping(171)]
        [Description("The Low Alarm Count for input 1")]
        [Category("Input 1")]
        public UInt16 Input1LowAlarmCount { get; private set; }

        [Mapping(173)]
        [Category("Input 2")]
        [Description("The High Alarm Count for input 2")]
        public UInt16 Input2HighAlarmCount { get; private set; }

        [Category("Input 2")]
        [Mapping(175)]
        [Description("The Low Alarm Count for input 2")]
        public UInt16 Input2LowAlarmCount { get; private set; }

        /// <summary>
        /// Input 1 uses 69 for the high alarm, 71 for the low alarm, 73 for the trim and 74 for the
        /// trim date; input 2 repeats the same layout nine bytes later at 78, 80, 82 and 83.
        /// </summary>
        [Category("Input 1")]
        [Description("The High Alarm for input 1")]
        [Mapping(69)]
        public TCLoggerTemperature Input1HighAlarm { get; set; }

        [Category("Input 1")]
        [Description("The Low Alarm for input 1")]
        [Mapping(71)]
        public TCLoggerTemperature Input1LowAlarm { get; set; }

        [Description("The High Alarm for input 2")]
        [Mapping(78)]
        [Category("Input 2")]
        public TCLoggerTemperature Input2HighAlarm { get; set; }

        [Mapping(80)]
        [Category("Input 2")]
        [Description("The Low Alarm for input 2")]
        public TCLoggerTemperature Input2LowAlarm { get; set; }

        /// <summary>
        /// The trim date follows one offset later, so each trim occupies a single byte (73 for
        /// input 1, 82 for input 2).
        /// </summary>
        [Mapping(73)]
        [Category("Input 1")]
        [Description("The trim for input 1")]
        public TCLoggerTrim Input1Trim { get; set; }

        [Mapping(82)]
        [Description("The trim for input 2")]
        [Category("Input 2")]
        public TCLoggerTrim Input2Trim { get; set; }

        /// <summary>
        /// Decoded from a count of seconds; the next mapped offsets after 74 and 83 are 78 and 87,
        /// so each of these fields spans four bytes.
        /// </summary>
        [Mapping(74, MappingAttribute.MappingMode.DateFormatNumberOfSeconds, MappingAttribute.FailureMode.SetAsNull)]
        [Category("Input 1")]
        [TypeConverter(typeof (DateTimeVisualisingConverter))]
        [Description("The trim date for input 1")]
        public Nullable<DateTime> Input1TrimSetAt { get; set; }

        [Mapping(83, MappingAttribute.MappingMode.DateFormatNumberOfSeconds, MappingAttribute.FailureMode.SetAsNull)]
        [Category("Input 2")]
        [Description("The trim date for input 2")]
        [TypeConverter(typeof (DateTimeVisualisingConverter))]
        public Nullable<DateTime> Input2TrimSetAt { get; set; }


        /// <summary>
        /// The serial number of this device.
        /// </summary>
        [ReadOnly(true)]
        [Description("The serial number of the device")]
        [Mapping(87, 10)]
        [Category("Common")]
        public String SerialNumber { get; private set; }

        /// <summary>
        /// Default fills this byte with 0xFF both in the raw array and again through the property.
        /// </summary>
        [Category("Common")]
        [Description("The Battery Level")]
        [Mapping(158)]
        public byte BatteryLevel { get; private set; }

        /// <summary>
        /// The last readings sit two bytes apart at 159, 161 and 163 (input 1, input 2, CJC),
        /// ending just before NumberOfReadingsValid at 165.
        /// </summary>
        [Category("Input 1")]
        [Mapping(159)]
        [Description("The last reading for input 1")]
        public TCLoggerTemperature Input1LastReading { get; private set; }

        /// <summary>
        /// Four bytes from 110 up to CalibrationInformation at 114. Default never assigns it, so
        /// the sample keeps whatever was decoded from zero bytes.
        /// </summary>
        [Category("Start/Stop")]
        [Mapping(110)]
        [Description("The number of readings to stop after capturing")]
        public uint NumberOfReadingsToStopAfter { get; set; }


#pragma warning restore 612, 618
        [Mapping(161)]
        [Description("The last reading for input 2")]
        [Category("Input 2")]
        public TCLoggerTemperature Input2LastReading { get; private set; }

        [Category("CJC")]
        [Mapping(163)]
        [Description("The last reading for the CJC")]
        public TCLoggerTemperature CJCLastReading { get; private set; }

        [Description("The total number of readings ever")]
        [Mapping(177)]
        [Category("Info")]
        public uint TotalNumberOfReadingsEver { get; private set; }

        /// <summary>
        /// Four bytes from 97 to 101, one per Version component; LoggerFirmwareVersion likewise
        /// spans 154 to 158.
        /// </summary>
        [Description("The PC software version")]
        [Mapping(97)]
        [Category("Info")]
        public Version PCSoftwareVersion { get; set; }

        [Description("The logger firmware version")]
        [Category("Info")]
        [ReadOnly(true)]
        [Mapping(154)]
        public Version LoggerFirmwareVersion { get; set; }

        /// <summary>
        /// A single byte at 101, just before the alarm delays begin at 102.
        /// </summary>
        [Category("Info")]
        [DisplayName("Number of Inputs Valid")]
        [Mapping(101)]
        [Description("The number of inputs valid")]
        public NumberOfInputsEnum NumberOfInputsValid { get; set; }


        /// <summary>
        /// The four alarm delays sit at 102, 104, 106 and 108, two bytes each, matching their
        /// ushort type.
        /// </summary>
        [Description("The This Time Alarm Delay in Seconds")]
        [DisplayName("Input 1 'This Time' Alarm Delay in Seconds")]
        [Category("Input 1")]
        [Mapping(102)]
        public ushort Input1ThisTimeAlarmDelayInSeconds { get; set; }

        [Description("The This Time Alarm Delay in Seconds")]
        [Category("Input 2")]
        [Mapping(104)]
        [DisplayName("Input 2 'This Time' Alarm Delay in Seconds")]
        public ushort Input2ThisTimeAlarmDelayInSeconds { get; set; }

        [Category("Input 1")]
        [DisplayName("Input 1 'Total Log' Alarm Delay in Seconds")]
        [Description("The Total Time Alarm Delay in Seconds")]
        [Mapping(106)]
        public ushort Input1TotalLogAlarmDelayInSeconds { get; set; }

        [DisplayName("Input 2 'Total Log' Alarm Delay in Seconds")]
        [Mapping(108)]
        [Category("Input 2")]
        [Description("The Total Time Alarm Delay in Seconds")]
        public ushort Input2TotalLogAlarmDelayInSeconds { get; set; }

        /// <summary>
        /// Covers the block from 114 up to RealTimeClock at 148; changed from outside through
        /// SetCalibrationInformation, which Default calls with null.
        /// </summary>
        [ReadOnly(true)]
        [Mapping(114)]
        [Category("Info")]
        [Description("The calibration information")]
        [DisplayName("Internal Calibration Information")]
        public TCLoggerCalibrationInformation CalibrationInformation { get; private set; }

        /// <summary>
        /// Units, the flat-battery flag, ClockFormat, DateFormat and the four alarm-enabled flags
        /// all give 32 as their first Mapping argument, with second arguments 0 through 7 used once
        /// each; the byte-array constructor reads Units from bit 0 of that byte.
        /// </summary>
        [Description("The temperature units")]
        [Category("Common")]
        [Mapping(32, 0, 2, 1)]
        [DisplayName("Temperature Units")]
        public TCLoggerTemperatureUnits Units { get; set; }

        [DisplayName("Clock Format")]
        [Mapping(32, 2, 2, 1)]
        [Category("Common")]
        [Description("The clock format")]
        public TCLoggerClockDisplayFormat ClockFormat { get; set; }

        [Category("Common")]
        [Description("The date format")]
        [DisplayName("Date Format")]
        [Mapping(32, 3, 2, 1)]
        public TCLoggerDateDisplayFormat DateFormat { get; set; }

        /// <summary>
        /// The four alarm-enabled flags take second arguments 4 to 7 of byte 32 in BitWiseA mode.
        /// </summary>
        [DisplayName("Input 1 High Alarms Enabled")]
        [Mapping(32, 4, MappingAttribute.MappingMode.BitWiseA)]
        [Category("Input 1")]
        [Description("Whether Input 1 High Alarms are enabled")]
        public Boolean Input1HighAlarmsEnabled { get; set; }

        [Description("Whether Input 2 High Alarms are enabled")]
        [Category("Input 2")]
        [DisplayName("Input 2 High Alarms Enabled")]
        [Mapping(32, 5, MappingAttribute.MappingMode.BitWiseA)]
        public Boolean Input2HighAlarmsEnabled { get; set; }

        [Category("Input 1")]
        [DisplayName("Input 1 Low Alarms Enabled")]
        [Mapping(32, 6, MappingAttribute.MappingMode.BitWiseA)]
        [Description("Whether Input 1 Low Alarms are enabled")]
        public Boolean Input1LowAlarmsEnabled { get; set; }

        [Mapping(32, 7, MappingAttribute.MappingMode.BitWiseA)]
        [DisplayName("Input 2 Low Alarms Enabled")]
        [Description("Whether Input 2 Low Alarms are enabled")]
        [Category("Input 2")]
        public Boolean Input2LowAlarmsEnabled { get; set; }

        /// <summary>
        /// ReadOnly affects only display; the public setter still accepts writes, and Default
        /// leaves it as decoded from the zero byte.
        /// </summary>
        [Mapping(32, 1, MappingAttribute.MappingMode.BitWiseA)]
        [Description("Whether the log has been stopped due to the battery going flat")]
        [DisplayName("Log has been stopped due to flat battery")]
        [Category("Info")]
        [ReadOnly(true)]
        public bool LogHasBeenStoppedDueToFlatBattery { get; set; }

        /// <summary>
        /// Treated as a set of flags: Default combines ManualStart and StopWhenFull with a bitwise
        /// OR.
        /// </summary>
        [DisplayName("Start/Stop Mode")]
        [Mapping(34)]
        [Category("Start/Stop")]
        [Description("Which start/stop mode they are using")]
        public TCLoggerStartStopModes StartStopMode { get; set; }

        /// <summary>
        /// Shown through EnumWithHexValueConverter, so a value without a Description appears as its
        /// name followed by its number in hex.
        /// </summary>
        [Description("The logger status")]
        [TypeConverter(typeof (EnumWithHexValueConverter<TCLoggerStatus>))]
        [Category("Common")]
        [ReadOnly(true)]
        [Mapping(181)]
        public TCLoggerStatus Status { get; set; }

        /// <summary>
        /// Each read builds a new packet from a fresh array, so callers never share an instance.
        /// </summary>
        public static ConfigPacket Default
        {
            get
            {
                byte[] initialValue = new byte[191];
                // Bytes 148 to 153 are RealTimeClock's mapped offsets; each part is passed through
                // ToBCD, and the year is stored as its last two digits for years in the 2000s.
                initialValue[148] = BCDExtensionMethods.ToBCD((byte) DateTime.Now.Month);
                initialValue[149] = BCDExtensionMethods.ToBCD((byte) DateTime.Now.Day);
                initialValue[150] = BCDExtensionMethods.ToBCD((byte) (DateTime.Now.Year - 2000));
                initialValue[151] = BCDExtensionMethods.ToBCD((byte) DateTime.Now.Hour);
                initialValue[152] = BCDExtensionMethods.ToBCD((byte) DateTime.Now.Minute);
                initialValue[153] = BCDExtensionMethods.ToBCD((byte) DateTime.Now.Second);
                // Byte 158 is BatteryLevel's offset; every other byte stays zero, so bit 0 of byte
                // 32 decodes Units as DegreesC.
                initialValue[158] = 0xFF;

                // Decoding the array sets every mapped property first; the lines below then
                // replace most of them.
                ConfigPacket packet = new ConfigPacket(initialValue);

                // LoggerInputType, both trim dates, NumberOfReadingsToStopAfter and the
                // flat-battery flag are never assigned below, so they keep the values decoded from
                // the array.
                packet.SetCalibrationInformation(null);
                packet.RealTimeClock = DateTime.Now;
                packet.BatteryLevel = 0xFF;
                // Readings and alarm thresholds are built as TypeK in Celsius, while the trims
                // below use WidestLimits.
                packet.SetCJCLastReading(new TCLoggerTemperature(TCLoggerTemperatureUnits.DegreesC, ThermoCoupleInputType.TypeK){Value = 22.2m});
                packet.SetCalibratonDate(null);
                packet.ClockFormat = TCLoggerClockDisplayFormat.Format24Hour;
                packet.DateFormat = TCLoggerDateDisplayFormat.DateInDMY;
                packet.DeviceName = "TEST LOG";
                packet.Input1HighAlarmsEnabled = true;
                packet.Input1HighAlarm = new TCLoggerTemperature(TCLoggerTemperatureUnits.DegreesC, ThermoCoupleInputType.TypeK){Value = 1372.0m};
                packet.SetInput1HighAlarmCount(0);
                packet.SetInput1LastReading(new TCLoggerTemperature(TCLoggerTemperatureUnits.DegreesC, ThermoCoupleInputType.TypeK){Value = 25.0m});
                packet.Input1LowAlarmsEnabled = true;
                packet.Input1LowAlarm = new TCLoggerTemperature(TCLoggerTemperatureUnits.DegreesC, ThermoCoupleInputType.TypeK){Value = -100.0m};
                packet.SetInput1LowAlarmCount(0);
                packet.Input1ThisTimeAlarmDelayInSeconds = 0;
                packet.Input1TotalLogAlarmDelayInSeconds = 0;
                packet.Input1Trim = new TCLoggerTrim(TCLoggerTemperatureUnits.DegreesC, ThermoCoupleInputType.WidestLimits){Value = 0.0m};
                packet.Input2HighAlarmsEnabled = true;
                packet.Input2HighAlarm = new TCLoggerTemperature(TCLoggerTemperatureUnits.DegreesC, ThermoCoupleInputType.TypeK){Value = 1372.0m};
                packet.SetInput2HighAlarmCount(0);
                packet.SetInput2LastReading(new TCLoggerTemperature(TCLoggerTemperatureUnits.DegreesC, ThermoCoupleInputType.TypeK){Value = 25.0m});
                packet.Input2LowAlarmsEnabled = true;
                packet.Input2LowAlarm = new TCLoggerTemperature(TCLoggerTemperatureUnits.DegreesC, ThermoCoupleInputType.TypeK){Value = -100.0m};
                packet.SetInput2LowAlarmCount(0);
                packet.Input2ThisTimeAlarmDelayInSeconds = 0;
                packet.Input2TotalLogAlarmDelayInSeconds = 0;
                packet.Input2Trim = new TCLoggerTrim(TCLoggerTemperatureUnits.DegreesC, ThermoCoupleInputType.WidestLimits){Value = 0.0m};
                packet.LogIntervalInSeconds = 6;
                packet.LogStartTime = null;
                packet.LogStartsAutomaticallyAt = null;
                packet.LogStopsAutomaticallyAt = null;
                packet.LoggerFirmwareVersion = new Version(0, 3, 4, 5);
                packet.NumberOfInputsValid = NumberOfInputsEnum.TwoInputs;
                packet.SetNumberOfReadingsValid(0);
                packet.PCSoftwareVersion = new Version(3, 4, 11, 0);
                packet.SetSerialNumber("D12430000");
                packet.StartDelayInSeconds = 0;
                packet.StartStopMode =  TCLoggerStartStopModes.ManualStart|TCLoggerStartStopModes.StopWhenFull;

                packet.Status = TCLoggerStatus.Unknown;
                packet.TimeZoneOffset = TimeSpan.FromMinutes(0.0);

                packet.SetTotalNumberOfReadingsEver(0);
                packet.TrimPassword = string.Empty;
                // Assigned last; DegreesC agrees with the units decoded from byte 32 above.
                packet.Units = TCLoggerTemperatureUnits.DegreesC;

                return packet;
            }
        }

        /// <summary>
        /// Each Set method stores its argument unchanged with no checks, giving outside code write
        /// access to a property whose setter is private.
        /// </summary>
        public void SetTotalNumberOfReadingsEver(uint TotalNumberOfReadingsEver)
        {
            this.TotalNumberOfReadingsEver = TotalNumberOfReadingsEver;
        }

        public void SetSerialNumber(string SerialNumber)
        {
            this.SerialNumber = SerialNumber;
        }

        /// <summary>
        /// How many readings are valid.
        /// </summary>
        public void SetNumberOfReadingsValid(ushort NumberOfReadingsValid)
        {
            // The ushort argument widens to the uint property, so only 0 to 65535 can be set this
            // way.
            this.NumberOfReadingsValid = NumberOfReadingsValid;
        }

      

        /// <summary>
        /// Low alarm count for the thermocouple
        /// </summary>

        public void SetInput2LowAlarmCount(ushort Input2LowAlarmCount)
        {
            this.Input2LowAlarmCount = Input2LowAlarmCount;
        }

        /// <summary>
        /// The last thermocouple reading
        /// </summary>
        public void SetInput2LastReading(TCLoggerTemperature Input2LastReading)
        {
            this.Input2LastReading = Input2LastReading;
        }

        /// <summary>
        /// High alarm count for the thermocouple
        /// </summary>
        public void SetInput2HighAlarmCount(ushort Input2HighAlarmCount)
        {
            this.Input2HighAlarmCount = Input2HighAlarmCount;
        }

        /// <summary>
        /// Low alarm count for the thermocouple
        /// </summary>
        public void SetInput1LowAlarmCount(ushort Input1LowAlarmCount)
        {
            this.Input1LowAlarmCount = Input1LowAlarmCount;
        }

        /// <summary>
        /// The last thermocouple reading
        /// </summary>
        public void SetInput1LastReading(TCLoggerTemperature Input1LastReading)
        {
            this.Input1LastReading = Input1LastReading;
        }



        /// <summary>
        /// High alarm count for the thermocouple
        /// </summary>
        public void SetInput1HighAlarmCount(ushort Input1HighAlarmCount)
        {
            this.Input1HighAlarmCount = Input1HighAlarmCount;
        }

        /// <summary>
        /// The calibration date of the logger.
        /// </summary>
        public void SetCalibratonDate(Nullable<DateTime> CalibrationDate)
        {
            this.CalibratonDate = CalibrationDate;
        }

        /// <summary>
        /// The calibration informations 
        /// </summary>
        public void SetCalibrationInformation(TCLoggerCalibrationInformation CalibrationInformation)
        {
            // Null is accepted and stored as is; Default passes null.
            this.CalibrationInformation = CalibrationInformation;
        }

        /// <summary>
        /// The last cold junction compensation temperature
        /// </summary>
        public void SetCJCLastReading(TCLoggerTemperature CJCLastReading)
        {
            this.CJCLastReading = CJCLastReading;
        }

        /// <summary>
        /// The battery level
        /// </summary>
        public void SetBatteryLevel(byte BatteryLevel)
        {
            this.BatteryLevel = BatteryLevel;
        }

    }
}
