/*
 * Holds the factory defaults and sensor description used by the ThermaData Lite variants, whose
 * constructors attach one defaults object each. TORLANOR_ThermaData_Lite_FactoryDefaults and
 * TORSAVIO_ThermaData_Lite_FactoryDefaults implement ILoggerSettings with the same constants apart
 * from the display unit. Each one's Sensors getter wraps one matching ISensorSettings object.
 * Those sensor values set alarm limits at the two ends of the range ThermaData_Lite_Sensor allows.
 * All values are fixed, and getters returning arrays, lists or objects build new ones on each
 * call. A change meant for both brands must be made in both settings classes and both
 * sensor-values classes.
 */
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using System;
using System.Collections.Generic;

namespace TORLANOR.ThermaDataLite.ProductVariants
{
    /// <summary>
    /// Factory defaults on all interesting properties - used to populate the logger in the form
    /// </summary>
    class TORSAVIO_ThermaData_Lite_FactoryDefaults : ILoggerSettings
    {
        /// <summary>
        /// TORSAVIO variants display Fahrenheit, the same unit their default alarm limits use.
        /// </summary>
        public ReadingValueUnitsOrSpecialEnum DisplayUnitsForTemperature { get { return ReadingValueUnitsOrSpecialEnum.Units_Fahrenheit; } }

        public string InstrumentName { get { return String.Empty; } }

        /// <summary>
        /// Six seconds between readings, ten times as often as the one-minute interval in the
        /// stainless steel defaults.
        /// </summary>
        public TimeSpan IntervalBetweenReadings { get { return TimeSpan.FromSeconds(6); } }

        public TimeSpan IntervalBetweenTransmissions { get { return TimeSpan.Zero; } }

        /// <summary>
        /// Two seconds, paired with StartMode AfterXSeconds. The stainless steel defaults instead
        /// start by push button with no delay.
        /// </summary>
        public TimeSpan StartDelay { get { return TimeSpan.FromSeconds(2); } }

        public DateTimeOrNotSpecified LogStartsAutomaticallyAt { get { return DateTimeOrNotSpecified.NotSpecified; } }

        public DateTimeOrNotSpecified LogStopsAutomaticallyAt { get { return DateTimeOrNotSpecified.NotSpecified; } }

        /// <summary>
        /// With StopMode AfterXReadings and readings 6 s apart, 100 readings span 99 intervals, or
        /// 594 s, just under ten minutes from first reading to last.
        /// </summary>
        public int StopAfterXReadings { get { return 100; } }

        public StartModeEnum StartMode { get { return StartModeEnum.AfterXSeconds; } }

        public StopModeEnum StopMode { get { return StopModeEnum.AfterXReadings; } }

        public ISensorSettings[] Sensors
        {
            get
            {
                // A new one-element array on each get, so edits made by one caller stay with that
                // caller.
                return new ISensorSettings[]
                {
                    new TORSAVIO_ThermaData_Lite_FactoryDefault_SensorValues()
                };
            }
        }

        public ReadingValue StartWhenPassingLimit { get { return new ReadingValue(ReadingValueUnitsOrSpecialEnum.Units_MicroVolt, 0.0M); } }
        public ReadingValue StopWhenPassingLimit { get { return new ReadingValue(ReadingValueUnitsOrSpecialEnum.Units_MicroVolt, 0.0M); } }
        public bool AuditEnable { get { return false; } }
        /// <summary>
        /// Seven empty entries, the same count as the TORLANOR defaults below. Changing the count
        /// in one class only would make the two brands' lists differ in length.
        /// </summary>
        public IList<string> InstructionText { get { return new List<string> { String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty }; } }
    }

    /// <summary>
    /// Factory defaults on all interesting properties - used to populate the logger in the form
    /// </summary>
    class TORLANOR_ThermaData_Lite_FactoryDefaults : ILoggerSettings
    {
        /// <summary>
        /// This matches the TORSAVIO defaults except for the Celsius display and the Celsius sensor
        /// limits.
        /// </summary>
        public ReadingValueUnitsOrSpecialEnum DisplayUnitsForTemperature { get { return ReadingValueUnitsOrSpecialEnum.Units_Celsius; } }

        public string InstrumentName { get { return String.Empty; } }

        public TimeSpan IntervalBetweenReadings { get { return TimeSpan.FromSeconds(6); } }

        public TimeSpan IntervalBetweenTransmissions { get { return TimeSpan.Zero; } }

        public TimeSpan StartDelay { get { return TimeSpan.FromSeconds(2); } }

        public DateTimeOrNotSpecified LogStartsAutomaticallyAt { get { return DateTimeOrNotSpecified.NotSpecified; } }

        public DateTimeOrNotSpecified LogStopsAutomaticallyAt { get { return DateTimeOrNotSpecified.NotSpecified; } }

        public int StopAfterXReadings { get { return 100; } }

        public StartModeEnum StartMode { get { return StartModeEnum.AfterXSeconds; } }

        public StopModeEnum StopMode { get { return StopModeEnum.AfterXReadings; } }

        public ISensorSettings[] Sensors
        {
            get
            {
                // Returns the Celsius sensor values, so the display unit and the default limits
                // stay in the same unit.
                return new ISensorSettings[]
                {
                    new TORLANOR_ThermaData_Lite_FactoryDefault_SensorValues()
                };
            }
        }

        public ReadingValue StartWhenPassingLimit { get { return new ReadingValue(ReadingValueUnitsOrSpecialEnum.Units_MicroVolt, 0.0M); } }
        public ReadingValue StopWhenPassingLimit { get { return new ReadingValue(ReadingValueUnitsOrSpecialEnum.Units_MicroVolt, 0.0M); } }
        public bool AuditEnable { get { return false; } }
        public IList<string> InstructionText { get { return new List<string> { String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty }; } }
    }

    /// <summary>
    /// Factory defaults on values associated with a sensor - used to populate the logger in the form
    /// </summary>
    class TORLANOR_ThermaData_Lite_FactoryDefault_SensorValues : ISensorSettings
    {
        public bool InputEnabled { get { return true; } }
        /// <summary>
        /// "Logger 1" is eight bytes as ASCII, within the 32-byte name limit of
        /// ThermaData_Lite_Sensor.
        /// </summary>
        public string SensorName { get { return "Logger 1"; } }
        public bool HighAlarmEnabled { get { return true; } }
        public bool LowAlarmEnabled { get { return true; } }
        /// <summary>
        /// 85 °C and -40 °C equal MaximumAlarmLimitInC and MinimumAlarmLimitInC in
        /// ThermaData_Lite_Sensor. The default alarms therefore start at the outermost settings it
        /// allows.
        /// </summary>
        public ReadingValue HighLimit { get { return new ReadingValue(ReadingValueUnitsOrSpecialEnum.Units_Celsius, 85.0M); } }
        public ReadingValue LowLimit { get { return new ReadingValue(ReadingValueUnitsOrSpecialEnum.Units_Celsius, -40.0M); } }
        public bool AlarmIsLatching { get { return false; } }
        public TimeSpan ThisLogAlarmDelay { get { return TimeSpan.Zero; } }
        public TimeSpan ThisTimeAlarmDelay { get { return TimeSpan.Zero; } }
    }

    /// <summary>
    /// Factory defaults on values associated with a sensor - used to populate the logger in the form
    /// </summary>
    class TORSAVIO_ThermaData_Lite_FactoryDefault_SensorValues : ISensorSettings
    {
        public bool InputEnabled { get { return true; } }
        /// <summary>
        /// Name and alarm flags match the TORLANOR sensor values; only the unit of the limits below
        /// differs.
        /// </summary>
        public string SensorName { get { return "Logger 1"; } }
        public bool HighAlarmEnabled { get { return true; } }
        public bool LowAlarmEnabled { get { return true; } }
        /// <summary>
        /// 85 °C × 9/5 + 32 = 185 °F, and -40 °C = -40 °F, so these match the TORLANOR limits.
        /// </summary>
        public ReadingValue HighLimit { get { return new ReadingValue(ReadingValueUnitsOrSpecialEnum.Units_Fahrenheit, 185.0M); } }
        public ReadingValue LowLimit { get { return new ReadingValue(ReadingValueUnitsOrSpecialEnum.Units_Fahrenheit, -40.0M); } }
        public bool AlarmIsLatching { get { return false; } }
        public TimeSpan ThisLogAlarmDelay { get { return TimeSpan.Zero; } }
        public TimeSpan ThisTimeAlarmDelay { get { return TimeSpan.Zero; } }
    }

    /// <summary>
    /// Sensor information
    /// 
    /// Cannot be null, so always return values
    /// </summary>
    class ThermaData_Lite_Sensor : ILoggerTypeSensorInformation
    {
        /// <summary>
        /// Both brands read in Celsius. Fahrenheit appears only in the TORSAVIO display unit and
        /// default limits.
        /// </summary>
        public SensorReadsType SensorReads { get { return SensorReadsType.Celsius; } }

        public int MaxNoDecimalPlacesToShow { get { return 1; } }

        /// <summary>
        /// The error threshold is half a degree beyond each alarm limit: 85.0 to 85.5 °C high and
        /// -40.0 to -40.5 °C low. The high side sits well below the stainless steel sensor's 125.5
        /// °C.
        /// </summary>
        public decimal MaximumReadingBeforeErrInC { get { return 85.5M; } }

        public decimal MinimumReadingBeforeErrInC { get { return -40.5M; } }

        public decimal MaximumAlarmLimitInC { get { return 85.0M; } }

        public decimal MinimumAlarmLimitInC { get { return -40.0M; } }

        /// <summary>
        /// The sensor cannot be disabled, which fits InputEnabled returning true in both
        /// sensor-values types above.
        /// </summary>
        public bool SensorCanBeDisabled { get { return false; } }

        public bool HighAlarmCanBeDisabled { get { return true; } }

        public bool LowAlarmCanBeDisabled { get { return true; } }

        public bool SupportsSensorName { get { return true; } }

        public int MaximumNumberOfBytesInSensorName { get { return 32; } }

        public bool SupportsTrimmingInput { get { return true; } }

        /// <summary>
        /// A trim of up to 3 °C either way, which a Fahrenheit display shows as up to 5.4 °F either
        /// way.
        /// </summary>
        public decimal MaximumTrimAllowsInC { get { return 3M; } }

        public decimal MinimumTrimAllowsInC { get { return -3M; } }
    }
}
