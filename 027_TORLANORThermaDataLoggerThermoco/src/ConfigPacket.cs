/*
 * Turns the 191-byte (0xBF) configuration block of a thermocouple logger into typed properties,
 * each tagged with a Mapping attribute that gives its byte offset and, where needed, a length, a
 * bit number or a date mode. The byte-array constructor checks the length and reads bit 0 of the
 * Units flag byte to choose Fahrenheit or Celsius. It then hands the array and that unit to the
 * inherited MapFromArray. Default builds such an array with the current clock written in, then
 * overrides most properties with fixed sample values. Properties with private setters can be
 * changed from outside only through the Set methods at the end.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace TORLANOR.ThermaDataLogger.Thermocouple
{
    public class ConfigPacket : TCLoggerPacketBase
    {
        #region Internal (App Respected)

        #region Static

        /// <summary>
        /// A sample packet, built new on every read. Properties that the initializer below leaves
        /// out keep whatever MapFromArray made of the mostly zero array: LoggerInputType,
        /// NumberOfReadingsToStopAfter, both TrimSetAt dates, CalibrationInformation and
        /// LogHasBeenStoppedDueToFlatBattery.
        /// </summary>
        static public ConfigPacket Default
        {
            get
            {
                // Must be exactly 191 bytes, or the byte-array constructor throws.
                byte[] theData = new byte[191];
                // Bytes 148 to 153 are the RealTimeClock offset. They take month, day, year, hour,
                // minute and second in that order, each passed through ToBCD, so the date mapping
                // reads the current time rather than zeros.
                theData[148] = ((byte)DateTime.Now.Month).ToBCD();
                theData[149] = ((byte)DateTime.Now.Day).ToBCD();
                // Only the year minus 2000 is stored, so the two low digits are kept for years
                // 2000 to 2099.
                theData[150] = ((byte)(DateTime.Now.Year - 2000)).ToBCD();
                theData[151] = ((byte)DateTime.Now.Hour).ToBCD();
                theData[152] = ((byte)DateTime.Now.Minute).ToBCD();
                theData[153] = ((byte)DateTime.Now.Second).ToBCD();
                // Offset 158 is 0x9E, the BatteryLevel offset. The initializer below still
                // replaces the property with 0xC8 after mapping.
                theData[158] = 0xFF;


                // The constructor maps the array first, and the object initializer runs
                // afterwards. Every property listed here therefore overrides the mapped value.
                // Private setters are reachable because the initializer sits inside the class.
                return new ConfigPacket(theData)
                {
                    RealTimeClock = DateTime.Now,
                    BatteryLevel = 0xC8,

                    CJCLastReading =
                        new TCLoggerTemperature(TCLoggerTemperatureUnits.DegreesC, ThermoCoupleInputType.TypeK) { Value = 22.2m },
                    CalibratonDate = null,

                    ClockFormat = TCLoggerClockDisplayFormat.Format24Hour,
                    DateFormat = TCLoggerDateDisplayFormat.DateInDMY,

                    DeviceName = @"TEST LOG",

                    Input1HighAlarmsEnabled = true,
                    Input1LowAlarmsEnabled = true,

                    Input1HighAlarm =
                        new TCLoggerTemperature(TCLoggerTemperatureUnits.DegreesC, ThermoCoupleInputType.TypeK) { Value = 137.2m },
                    Input1HighAlarmCount = 0,

                    Input1LastReading =
                        new TCLoggerTemperature(TCLoggerTemperatureUnits.DegreesC, ThermoCoupleInputType.TypeK) { Value = 25.0m },
                    Input1LowAlarm =
                        new TCLoggerTemperature(TCLoggerTemperatureUnits.DegreesC, ThermoCoupleInputType.TypeK) { Value = -100.0m },
                    Input1LowAlarmCount = 0,
                    Input1ThisTimeAlarmDelayInSeconds = 0,
                    Input1TotalLogAlarmDelayInSeconds = 0,

                    Input1Trim =
                        new TCLoggerTrim(TCLoggerTemperatureUnits.DegreesC, ThermoCoupleInputType.WidestLimits) { Value = 0.0m },

                    Input2HighAlarmsEnabled = true,
                    Input2LowAlarmsEnabled = true,

                    Input2HighAlarm =
                        new TCLoggerTemperature(TCLoggerTemperatureUnits.DegreesC, ThermoCoupleInputType.TypeK) { Value = 137.2m },
                    Input2HighAlarmCount = 0,

                    Input2LastReading =
                        new TCLoggerTemperature(TCLoggerTemperatureUnits.DegreesC, ThermoCoupleInputType.TypeK) { Value = 25.0m },

                    Input2LowAlarm =
                        new TCLoggerTemperature(TCLoggerTemperatureUnits.DegreesC, ThermoCoupleInputType.TypeK) { Value = -100.0m },
                    Input2LowAlarmCount = 0,
                    Input2ThisTimeAlarmDelayInSeconds = 0,
                    Input2TotalLogAlarmDelayInSeconds = 0,

                    Input2Trim =
                        new TCLoggerTrim(TCLoggerTemperatureUnits.DegreesC, ThermoCoupleInputType.WidestLimits) { Value = 0.0m },

                    LogIntervalInSeconds = 6,
                    LogStartTime = null,
                    LogStartsAutomaticallyAt = null,
                    LogStopsAutomaticallyAt = null,

                    LoggerFirmwareVersion = new Version(0, 3, 4, 5),

                    NumberOfInputsValid = NumberOfInputsEnum.TwoInputs,
                    NumberOfReadingsValid = 0,
                    PCSoftwareVersion = new Version(3, 4, 11, 0),
                    SerialNumber = "D12430000",
                    StartDelayInSeconds = 0,
                    StartStopMode = TCLoggerStartStopModes.ManualStart | TCLoggerStartStopModes.StopWhenFull,
                    Status = TCLoggerStatus.Unknown,
                    TimeZoneOffset = TimeSpan.FromMinutes(0),
                    TotalNumberOfReadingsEver = 0,
                    TrimPassword = String.Empty,
                    Units = TCLoggerTemperatureUnits.DegreesC,



                };
            }
        }

        #endregion

        /// <summary>
        /// Where you know you are creating a config packet which is specific for fields you are going to set
        /// </summary>
        /// <param name="units"></param>
        public ConfigPacket(TCLoggerTemperatureUnits units)
            : base(0xBF)
        {
            // Only Units is given. Every other property stays at its type default until it is set.
            Units = units; ;
        }


        /// <summary>
        /// Where a proper array is returned from the unit
        /// </summary>
        /// <param name="value"></param>
        public ConfigPacket(byte[] value)
            : base(0xBF)
        {
            // 0xBF is 191, the same size this constructor passes to the base class.
            if (value.Length != 0xBF)
            {
                throw new ArgumentException("The array of byte passed into this was not 191 bytes in length", "value");
            }

            // Reflection finds the Units mapping (offset 32) so that the unit is known before
            // anything else is decoded.
            NumberOfBytesInArray = value.Length;

            PropertyInfo unitsPI = GetType().GetProperty("Units");
            object[] unitsTags = unitsPI.GetCustomAttributes(typeof(MappingAttribute), false);

            if (unitsTags.Length > 0)
            {
                MappingAttribute theMapping = unitsTags[0] as MappingAttribute;
                if (theMapping != null)
                {
                    // Bit 0 of the flag byte picks the unit: for example 0x05 gives DegreesF and
                    // 0x04 gives DegreesC. That unit and WidestLimits are then passed with the
                    // whole array to MapFromArray.
                    MapFromArray(value, ((value[theMapping.Offset] & 0x01) == 0x01) ? TCLoggerTemperatureUnits.DegreesF : TCLoggerTemperatureUnits.DegreesC, TORLANOR.ThermaDataLogger.Thermocouple.ThermoCoupleInputType.WidestLimits);
                }
            }
        }

        #endregion

        #region Action or Information Properties

        /// <summary>
        /// Takes bytes 0 to 31, ending just before the shared flag byte at 32.
        /// </summary>
        [Category("Common")]
        [Mapping(0, 32)]
        [Description("The name of the device (32 characters)")]
        public string DeviceName { get; set; }

        /// <summary>
        /// Six bytes at 148 to 153, the same layout Default writes. SetAsNull is the failure mode
        /// chosen for a date that cannot be read.
        /// </summary>
        [Category("Common")]
        [Mapping(148, MappingAttribute.MappingMode.DateFormatShortArm,MappingAttribute.FailureMode.SetAsNull)]
        [Description("The real-time-clock value")]
        [TypeConverter(typeof(DateTimeVisualisingConverter))]
        public DateTime? RealTimeClock { get; set; }

        /// <summary>
        /// Offset 33, between the flag byte at 32 and StartStopMode at 34.
        /// </summary>
        [Category("Common")]
        [Mapping(0x21)]
        [Description("The time zone offset")]
        public TimeSpan TimeZoneOffset { get; set; }

        /// <summary>
        /// Offset 0x23 is 35, read in DateOnly mode. Outside the class it can be changed only
        /// through SetCalibratonDate.
        /// </summary>
        [Category("Common")]
        [Mapping(0x23, MappingAttribute.MappingMode.DateOnly, MappingAttribute.FailureMode.SetAsNull)]
        [Description("The calibration date")]
        public DateTime? CalibratonDate { get; private set; }

        /// <summary>
        /// Offset 0xA5 is 165. ReadOnly only affects how a property grid shows it; code inside the
        /// class or SetNumberOfReadingsValid can still change it.
        /// </summary>
        [Category("Common")]
        [Mapping(0xA5)]
        [Description("The number of readings valid")]
        [ReadOnly(true)]
        // This cannot be set 
        public UInt32 NumberOfReadingsValid { get; private set; }

        /// <summary>
        /// The three automatic start and stop dates sit at 38, 44 and 50, six bytes apart. That is
        /// the same width Default writes for the clock at 148.
        /// </summary>
        [Category("Start/Stop")]
        [Mapping(38, MappingAttribute.MappingMode.DateFormatShortArm, MappingAttribute.FailureMode.SetAsNull)]
        [Description("The date/time the log will start automatically at")]
        [TypeConverter(typeof(DateTimeVisualisingConverter))]
        public DateTime? LogStartsAutomaticallyAt { get; set; }

        [Category("Start/Stop")]
        [Mapping(44, MappingAttribute.MappingMode.DateFormatShortArm, MappingAttribute.FailureMode.SetAsNull)]
        [Description("The date/time the log will stop automatically at")]
        [TypeConverter(typeof(DateTimeVisualisingConverter))]
        public DateTime? LogStopsAutomaticallyAt { get; set; }

        [Category("Common")]
        [Mapping(50, MappingAttribute.MappingMode.DateFormatShortArm, MappingAttribute.FailureMode.SetAsNull)]
        [Description("The date/time the log started")]
        [TypeConverter(typeof(DateTimeVisualisingConverter))]
        public DateTime? LogStartTime { get; set; }

        [Category("Start/Stop")]
        [Mapping(56)]
        [Description("The start delay in seconds")]
        public UInt16 StartDelayInSeconds { get; set; }

        /// <summary>
        /// Takes bytes 58 to 65.
        /// </summary>
        [Category("Info")]
        [Mapping(58, 8)]
        [Description("The trim password")]
        public string TrimPassword { get; set; }

        [Category("Common")]
        [Mapping(67)]
        [Description("The log interval in seconds")]
        public UInt16 LogIntervalInSeconds { get; set; }

        [Category("Input 1")]
        [Mapping(169)]
        [Description("The High Alarm Count for input 1")]
        // This cannot be set 
        public UInt16 Input1HighAlarmCount { get; private set; }

        /// <summary>
        /// Offset 182. Default does not set it, so it comes only from the array mapping.
        /// </summary>
        [Category("Common")]
        [Mapping(182)]
        [Description("Which type of logger it is")]
        // This cannot be set 
        public ThermoCoupleInputType LoggerInputType { get; private set; }

        [Category("Input 1")]
        [Mapping(171)]
        [Description("The Low Alarm Count for input 1")]
        // This cannot be set 
        public UInt16 Input1LowAlarmCount { get; private set;  }

        [Category("Input 2")]
        [Mapping(173)]
        [Description("The High Alarm Count for input 2")]
        // This cannot be set 
        public UInt16 Input2HighAlarmCount { get; private set; }

        [Category("Input 2")]
        [Mapping(175)]
        [Description("The Low Alarm Count for input 2")]
        // This cannot be set 
        public UInt16 Input2LowAlarmCount { get; private set; }

        /// <summary>
        /// The input 1 high and low alarm thresholds are at 69 and 71, two bytes apart, with the
        /// trim at 73.
        /// </summary>
        [Category("Input 1")]
        [Mapping(69)]
        [Description("The High Alarm for input 1")]
        public TCLoggerTemperature Input1HighAlarm { get; set; }

        [Category("Input 1")]
        [Mapping(71)]
        [Description("The Low Alarm for input 1")]
        public TCLoggerTemperature Input1LowAlarm { get; set; }

        [Category("Input 2")]
        [Mapping(78)]
        [Description("The High Alarm for input 2")]
        public TCLoggerTemperature Input2HighAlarm { get; set; }

        [Category("Input 2")]
        [Mapping(80)]
        [Description("The Low Alarm for input 2")]
        public TCLoggerTemperature Input2LowAlarm { get; set; }

        [Category("Input 1")]
        [Mapping(73)]
        [Description("The trim for input 1")]
        public TCLoggerTrim Input1Trim { get; set; }

        [Category("Input 2")]
        [Mapping(82)]
        [Description("The trim for input 2")]
        public TCLoggerTrim Input2Trim { get; set; }

        /// <summary>
        /// Offset 74 is read as a count of seconds rather than as separate date fields, and it
        /// becomes null when that read fails. Input 2's high alarm starts at 78, four bytes later.
        /// </summary>
        [Category("Input 1")]
        [Mapping(74, MappingAttribute.MappingMode.DateFormatNumberOfSeconds, MappingAttribute.FailureMode.SetAsNull)]
        [Description("The trim date for input 1")]
        [TypeConverter(typeof(DateTimeVisualisingConverter))]
        public DateTime? Input1TrimSetAt { get; set; }

        [Category("Input 2")]
        [Mapping(83, MappingAttribute.MappingMode.DateFormatNumberOfSeconds, MappingAttribute.FailureMode.SetAsNull)]
        [Description("The trim date for input 2")]
        [TypeConverter(typeof(DateTimeVisualisingConverter))]
        public DateTime? Input2TrimSetAt { get; set; }

        /// <summary>
        /// Offset 0x57 is 87, and the value takes bytes 87 to 96. SetSerialNumber is the only way
        /// to change it from outside.
        /// </summary>
        [Category("Common")]
        [Mapping(0x57, 10)]
        [Description("The serial number of the device")]
        [ReadOnly(true)]
        // This cannot be set 
        public string SerialNumber { get; private set; }

        /// <summary>
        /// Offset 0x9E is 158, the byte Default fills with 0xFF before mapping.
        /// </summary>
        [Category("Common")]
        [Mapping(0x9E)]
        [Description("The Battery Level")]
        // This cannot be set 
        public byte BatteryLevel { get; private set; }

        [Category("Input 1")]
        [Mapping(0x9F)]
        [Description("The last reading for input 1")]
        // This cannot be set 
        public TCLoggerTemperature Input1LastReading { get; private set; }

        /// <summary>
        /// Offset 110. Default does not set it, so it keeps the mapped value.
        /// </summary>
        [Category("Start/Stop")]
        [Mapping(110)]
        [Description("The number of readings to stop after capturing")]
        public UInt32 NumberOfReadingsToStopAfter { get; set; }

        [Category("Input 2")]
        [Mapping(0xA1)]
        [Description("The last reading for input 2")]
        // This cannot be set 
        public TCLoggerTemperature Input2LastReading { get; private set; }

        [Category("CJC")]
        [Mapping(0xA3)]
        [Description("The last reading for the CJC")]
        // This cannot be set 
        public TCLoggerTemperature CJCLastReading { get; private set; }

        /// <summary>
        /// Offset 0xB1 is 177, four bytes before Status at 0xB5.
        /// </summary>
        [Category("Info")]
        [Mapping(0xB1)]
        [Description("The total number of readings ever")]
        // This cannot be set 
        public UInt32 TotalNumberOfReadingsEver { get; private set; }

        [Category("Info")]
        [Mapping(0x61)]
        [Description("The PC software version")]
        public Version PCSoftwareVersion { get; set; }

        /// <summary>
        /// Offset 0x9A is 154, right after the clock bytes. The setter is public, so ReadOnly here
        /// only limits editing in a property grid.
        /// </summary>
        [Category("Info")]
        [Mapping(0x9A)]
        [Description("The logger firmware version")]
        [ReadOnly(true)]
        public Version LoggerFirmwareVersion { get; set; }

        [Category("Info")]
        [Mapping(0x65)]
        [Description("The number of inputs valid")]
        [DisplayName("Number of Inputs Valid")]
        public NumberOfInputsEnum NumberOfInputsValid { get; set; }

        [Category("Input 1")]
        [Mapping(0x66)]
        [Description("The This Time Alarm Delay in Seconds")]
        [DisplayName("Input 1 'This Time' Alarm Delay in Seconds")]
        public UInt16 Input1ThisTimeAlarmDelayInSeconds { get; set; }

        [Category("Input 2")]
        [Mapping(0x68)]
        [Description("The This Time Alarm Delay in Seconds")]
        [DisplayName("Input 2 'This Time' Alarm Delay in Seconds")]
        public UInt16 Input2ThisTimeAlarmDelayInSeconds { get; set; }

        [Category("Input 1")]
        [Mapping(0x6A)]
        [Description("The Total Time Alarm Delay in Seconds")]
        [DisplayName("Input 1 'Total Log' Alarm Delay in Seconds")]
        public UInt16 Input1TotalLogAlarmDelayInSeconds { get; set; }
        
        [Category("Input 2")]
        [Mapping(0x6C)]
        [Description("The Total Time Alarm Delay in Seconds")]
        [DisplayName("Input 2 'Total Log' Alarm Delay in Seconds")]
        public UInt16 Input2TotalLogAlarmDelayInSeconds { get; set; }

        /// <summary>
        /// Offset 114. It can be replaced from outside only through SetCalibrationInformation.
        /// </summary>
        [Category("Info")]
        [Mapping(114)]
        [Description("The calibration information")]
        [DisplayName("Internal Calibration Information")]
        [ReadOnly(true)]
        public TCLoggerCalibrationInformation CalibrationInformation { get; private set; }


        #endregion

        #region Mutator Properties

        /// <summary>
        /// The flag byte at 32 packs several settings. Bit 0 gives Units, where a set bit maps to 2
        /// and a clear bit to 1. Bit 1 is the flat-battery stop flag, bit 2 ClockFormat, bit 3
        /// DateFormat, and bits 4 to 7 the four alarm enables.
        /// </summary>
        [Category("Common")]
        [Mapping(032, 00, 02, 01)]
        [Description("The temperature units")]
        [DisplayName("Temperature Units")]
        public TCLoggerTemperatureUnits Units { get; set; }

        /// <summary>
        /// Bit 2 of byte 32: 1 maps to the value 2, and 0 maps to 1.
        /// </summary>
        [Category("Common")]
        [Mapping(032, 02, 02, 01)]
        [Description("The clock format")]
        [DisplayName("Clock Format")]
        public TCLoggerClockDisplayFormat ClockFormat { get; set; }

        [Category("Common")]
        [Mapping(032, 3, 2, 01)]
        [Description("The date format")]
        [DisplayName("Date Format")]
        public TCLoggerDateDisplayFormat DateFormat { get; set; }

        /// <summary>
        /// BitWiseA without explicit values: bit 4 of byte 32 alone gives the input 1 high alarm
        /// enable.
        /// </summary>
        [Category("Input 1")]
        [Mapping(032, 04, MappingAttribute.MappingMode.BitWiseA)]
        [Description("Whether Input 1 High Alarms are enabled")]
        [DisplayName("Input 1 High Alarms Enabled")]
        public bool Input1HighAlarmsEnabled { get; set; }

        [Category("Input 2")]
        [Mapping(032, 05, MappingAttribute.MappingMode.BitWiseA)]
        [Description("Whether Input 2 High Alarms are enabled")]
        [DisplayName("Input 2 High Alarms Enabled")]
        public bool Input2HighAlarmsEnabled { get; set; }

        [Category("Input 1")]
        [Mapping(032, 06, MappingAttribute.MappingMode.BitWiseA)]
        [Description("Whether Input 1 Low Alarms are enabled")]
        [DisplayName("Input 1 Low Alarms Enabled")]
        public bool Input1LowAlarmsEnabled { get; set; }

        [Category("Input 2")]
        [Mapping(032, 07, MappingAttribute.MappingMode.BitWiseA)]
        [Description("Whether Input 2 Low Alarms are enabled")]
        [DisplayName("Input 2 Low Alarms Enabled")]
        public bool Input2LowAlarmsEnabled { get; set; }

        /// <summary>
        /// Bit 1 of byte 32. The setter is public despite ReadOnly(true).
        /// </summary>
        [Category("Info")]
        [Mapping(032, 1, MappingAttribute.MappingMode.BitWiseA)]
        [Description("Whether the log has been stopped due to the battery going flat")]
        [DisplayName("Log has been stopped due to flat battery")]
        [ReadOnly(true)]
        public bool LogHasBeenStoppedDueToFlatBattery { get; set; }

        [Category("Start/Stop")]
        [Mapping(34)]
        [Description("Which start/stop mode they are using")]
        [DisplayName("Start/Stop Mode")]
        public TCLoggerStartStopModes StartStopMode { get; set; }

        /// <summary>
        /// Offset 0xB5 is 181. The hex converter shows names without a Description as the name plus
        /// its hex value, for example "Unknown [0x..]".
        /// </summary>
        [Category("Common")]
        [Mapping(0xB5)]
        [Description("The logger status")]
        [ReadOnly(true)]
        [TypeConverter(typeof(EnumWithHexValueConverter<TCLoggerStatus>))]
        public TCLoggerStatus Status { get; set; }


        #endregion


        #region Setters

        /// <summary>
        /// These methods are the outside route to properties whose setters are private, such as
        /// when filling a packet from a source other than the byte array.
        /// </summary>
        public void SetTotalNumberOfReadingsEver(UInt32 TotalNumberOfReadingsEver)
        {
            this.TotalNumberOfReadingsEver = TotalNumberOfReadingsEver;
        }

        public void SetSerialNumber(string SerialNumber)
        {
            this.SerialNumber = SerialNumber;
        }

        /// <summary>
        /// The parameter is UInt16 and widens into the UInt32 property, so values above 65535
        /// cannot be set here.
        /// </summary>
        public void SetNumberOfReadingsValid(UInt16 NumberOfReadingsValid)
        {
            this.NumberOfReadingsValid = NumberOfReadingsValid;
        }

        public void SetInput2LowAlarmCount(UInt16 Input2LowAlarmCount)
        {
            this.Input2LowAlarmCount = Input2LowAlarmCount;
        }

        public void SetInput2LastReading(TCLoggerTemperature Input2LastReading)
        {
            this.Input2LastReading = Input2LastReading;
        }

        public void SetInput2HighAlarmCount(UInt16 Input2HighAlarmCount)
        {
            this.Input2HighAlarmCount = Input2HighAlarmCount;
        }

        public void SetInput1LowAlarmCount(UInt16 Input1LowAlarmCount)
        {
            this.Input1LowAlarmCount = Input1LowAlarmCount;
        }

        public void SetInput1LastReading(TCLoggerTemperature Input1LastReading)
        {
            this.Input1LastReading = Input1LastReading;
        }

        public void SetInput1HighAlarmCount(UInt16 Input1HighAlarmCount)
        {
            this.Input1HighAlarmCount = Input1HighAlarmCount;
        }

        public void SetCalibratonDate(DateTime? CalibrationDate)
        {
            this.CalibratonDate = CalibrationDate;
        }

        public void SetCalibrationInformation(TCLoggerCalibrationInformation CalibrationInformation)
        {
            this.CalibrationInformation = CalibrationInformation;
        }

        public void SetCJCLastReading(TCLoggerTemperature CJCLastReading)
        {
            this.CJCLastReading = CJCLastReading;
        }

        public void SetBatteryLevel(Byte BatteryLevel)
        {
            this.BatteryLevel = BatteryLevel;
        }
        

        #endregion
    }
}
