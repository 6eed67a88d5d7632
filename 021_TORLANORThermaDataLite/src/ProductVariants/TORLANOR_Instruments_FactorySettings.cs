/*
 * Supplies constant factory settings and sensor rules for a stainless steel logger.
 * TORSAVIO_StainlessSteel_FactoryDefaults implements ILoggerSettings with getters that return
 * fixed values, and its Sensors getter wraps one TORSAVIO sensor-values object. Two
 * ISensorSettings types hold one sensor's defaults, one with limits in Celsius and one in
 * Fahrenheit. StainlessSteelSensor implements ILoggerTypeSensorInformation with the reading range,
 * alarm range, naming and trim rules. Nothing here keeps state; each getter returns a constant or
 * builds a new object.
 */
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using System;
using System.Collections.Generic;

namespace TORLANOR.ThermaDataLite.ProductVariants
{
    /// <summary>
    /// Factory defaults on all interesting properties - used to populate the logger in the form
    /// </summary>
    class TORSAVIO_StainlessSteel_FactoryDefaults : ILoggerSettings
    {
        public ReadingValueUnitsOrSpecialEnum DisplayUnitsForTemperature { get { return ReadingValueUnitsOrSpecialEnum.Units_Celsius; } }

        public string InstrumentName { get { return String.Empty; } }

        /// <summary>
        /// One reading per minute, ten times longer than the 6 s interval in the ThermaData Lite
        /// defaults.
        /// </summary>
        public TimeSpan IntervalBetweenReadings { get { return TimeSpan.FromMinutes(1); } }

        public TimeSpan IntervalBetweenTransmissions { get { return TimeSpan.Zero; } }

        public TimeSpan StartDelay { get { return TimeSpan.Zero; } }

        public DateTimeOrNotSpecified LogStartsAutomaticallyAt { get { return DateTimeOrNotSpecified.NotSpecified; } }

        public DateTimeOrNotSpecified LogStopsAutomaticallyAt { get { return DateTimeOrNotSpecified.NotSpecified; } }

        /// <summary>
        /// Zero here while StopMode names AfterXHours. The ThermaData Lite defaults instead pair
        /// AfterXReadings with a count of 100.
        /// </summary>
        public int StopAfterXReadings { get { return 0; } }

        public StartModeEnum StartMode { get { return StartModeEnum.PushButtonOnLogger; } }

        public StopModeEnum StopMode { get { return StopModeEnum.AfterXHours; } }

        public ISensorSettings[] Sensors
        {
            get
            {
                // A new one-element array is built on every get, so a caller that edits or
                // replaces the element cannot change what the next caller sees.
                return new ISensorSettings[]
                {
                    new TORSAVIO_StainlessSteel_FactoryDefault_SensorValues()
                };
            }
        }

        public ReadingValue StartWhenPassingLimit { get { return new ReadingValue(ReadingValueUnitsOrSpecialEnum.Units_MicroVolt, 0.0M); } }
        public ReadingValue StopWhenPassingLimit { get { return new ReadingValue(ReadingValueUnitsOrSpecialEnum.Units_MicroVolt, 0.0M); } }
        public bool AuditEnable { get { return false; } }
        /// <summary>
        /// A new list of seven empty strings on each call. Callers may edit it freely, and the
        /// count of seven matches the ThermaData Lite defaults.
        /// </summary>
        public IList<string> InstructionText { get { return new List<string> { String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty }; } }
    }

    /// <summary>
    /// Factory defaults on values associated with a sensor - used to populate the logger in the form
    /// </summary>
    class TORLANOR_StainlessSteel_FactoryDefault_SensorValues : ISensorSettings
    {
        public bool InputEnabled { get { return true; } }
        /// <summary>
        /// "SENSOR" is six bytes as ASCII, well within the 32-byte name limit that
        /// StainlessSteelSensor declares.
        /// </summary>
        public string SensorName { get { return "SENSOR"; } }
        public bool HighAlarmEnabled { get { return true; } }
        public bool LowAlarmEnabled { get { return true; } }
        /// <summary>
        /// 85 °C is below this sensor's MaximumAlarmLimitInC of 125 °C. -40 °C equals its
        /// MinimumAlarmLimitInC, so the low alarm starts at the lowest allowed setting.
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
    class TORSAVIO_StainlessSteel_FactoryDefault_SensorValues : ISensorSettings
    {
        public bool InputEnabled { get { return true; } }
        public string SensorName { get { return "SENSOR"; } }
        public bool HighAlarmEnabled { get { return true; } }
        public bool LowAlarmEnabled { get { return true; } }
        /// <summary>
        /// 185 °F is 85 °C and -40 °F is -40 °C, so these are the TORLANOR limits expressed in
        /// Fahrenheit.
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
    class StainlessSteelSensor : ILoggerTypeSensorInformation
    {
        public SensorReadsType SensorReads { get { return SensorReadsType.Celsius; } }

        public int MaxNoDecimalPlacesToShow { get { return 1; } }

        /// <summary>
        /// Readings may run 0.5 °C past each alarm limit before counting as an error: from 125.0 to
        /// 125.5 on the high side and from -40.0 to -40.5 on the low side.
        /// </summary>
        public decimal MaximumReadingBeforeErrInC { get { return 125.5M; } }

        public decimal MinimumReadingBeforeErrInC { get { return -40.5M; } }

        public decimal MaximumAlarmLimitInC { get { return 125.0M; } }

        public decimal MinimumAlarmLimitInC { get { return -40.0M; } }

        /// <summary>
        /// The sensor cannot be switched off, though both alarms can be. That fits the
        /// sensor-values types above, which return InputEnabled true.
        /// </summary>
        public bool SensorCanBeDisabled { get { return false; } }

        public bool HighAlarmCanBeDisabled { get { return true; } }

        public bool LowAlarmCanBeDisabled { get { return true; } }

        public bool SupportsSensorName { get { return true; } }

        public int MaximumNumberOfBytesInSensorName { get { return 32; } }

        public bool SupportsTrimmingInput { get { return true; } }

        /// <summary>
        /// Trim bounds are in Celsius like every limit here. A trim of 3 °C is a 5.4 °F shift when
        /// shown in Fahrenheit.
        /// </summary>
        public decimal MaximumTrimAllowsInC { get { return 3M; } }

        public decimal MinimumTrimAllowsInC { get { return -3M; } }
    }
}
