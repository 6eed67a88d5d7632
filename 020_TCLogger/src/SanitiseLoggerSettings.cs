/*
 * Copies a set of logger settings so that they suit one logger. The constructor copies every
 * setting as it is, except the four alarm limits. Each limit is first converted to the logger's
 * units and then rebuilt for the logger's thermocouple type. The result is a separate object, so
 * later changes to the source settings do not affect it.
 */
using System;
using System.ComponentModel;
using TORLANOR.ThermaDataLogger.Thermocouple;

namespace TCLogger
{
    /// <summary>
    /// A copy of chosen settings made fit for one logger: the alarm limits in the logger's units
    /// and checked against its thermocouple type.
    /// </summary>
    internal class SanitiseLoggerSettings : ILoggerSettings
    {
        /// <summary>
        /// Reads every property of the source once, in this constructor. Later changes to the
        /// source are not seen.
        /// </summary>
        public SanitiseLoggerSettings(ILoggerSettings value, TCLoggerTemperatureUnits units, ThermoCoupleInputType inputType)
        {
            DeviceName = value.DeviceName;
            // The limits are rebuilt one by one through Sanitise, so each of the four carries the
            // given units and input type, whatever units the source used.
            Input1HighLimit = Sanitise(value.Input1HighLimit, units, inputType);
            Input1LowLimit = Sanitise(value.Input1LowLimit, units, inputType);
            Input2HighLimit = Sanitise(value.Input2HighLimit, units, inputType);
            Input2LowLimit = Sanitise(value.Input2LowLimit, units, inputType);
            // The intervals, dates, modes, alarm delays, enabled flags, reading count and battery
            // level are copied without any conversion.
            IntervalBetweenReadings = value.IntervalBetweenReadings;
            LogStartsAutomaticallyAt = value.LogStartsAutomaticallyAt;
            LogStopsAutomaticallyAt = value.LogStopsAutomaticallyAt;
            NumberOfInputs = value.NumberOfInputs;
            StartDelay = value.StartDelay;
            StartStopMode = value.StartStopMode;
            ThisLogAlarmDelayInput1 = value.ThisLogAlarmDelayInput1;
            ThisLogAlarmDelayInput2 = value.ThisLogAlarmDelayInput2;
            ThisTimeAlarmDelayInput1 = value.ThisTimeAlarmDelayInput1;
            ThisTimeAlarmDelayInput2 = value.ThisTimeAlarmDelayInput2;
            Input1HighAlarmEnabled = value.Input1HighAlarmEnabled;
            Input1LowAlarmEnabled = value.Input1LowAlarmEnabled;
            Input2HighAlarmEnabled = value.Input2HighAlarmEnabled;
            Input2LowAlarmEnabled = value.Input2LowAlarmEnabled;
            StopAfterXReadings = value.StopAfterXReadings;
            BatteryLevel = value.BatteryLevel;
        }

        /// <summary>
        /// The limit in the given units, range-checked for the given thermocouple type.
        /// </summary>
        private static TCLoggerTemperature Sanitise(TCLoggerTemperature value, TCLoggerTemperatureUnits units, ThermoCoupleInputType inputType)
        {
            // Converts to the target units first, for example a 100 °C limit asked for in °F gives
            // its °F value. It then creates a new temperature from that number, so the result
            // carries the given input type instead of the source's.
            return TCLoggerTemperature.Create(value.ToUnits(units).Value, units, inputType);
        }

        /// <summary>
        /// Declared to satisfy ILoggerSettings. Setting the properties of this class does not raise
        /// it.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public string DeviceName { get; set; }
        public TCLoggerTemperature Input1HighLimit { get; set; }
        public TCLoggerTemperature Input1LowLimit { get; set; }
        public TCLoggerTemperature Input2HighLimit { get; set; }
        public TCLoggerTemperature Input2LowLimit { get; set; }
        public TimeSpan IntervalBetweenReadings { get; set; }
        public DateTime? LogStartsAutomaticallyAt { get; set; }
        public DateTime? LogStopsAutomaticallyAt { get; set; }
        public NumberOfInputsEnum NumberOfInputs { get; set; }
        public TimeSpan StartDelay { get; set; }
        public TCLoggerStartStopModes StartStopMode { get; set; }
        public TimeSpan ThisLogAlarmDelayInput1 { get; set; }
        public TimeSpan ThisLogAlarmDelayInput2 { get; set; }
        public TimeSpan ThisTimeAlarmDelayInput1 { get; set; }
        public TimeSpan ThisTimeAlarmDelayInput2 { get; set; }
        public bool Input1HighAlarmEnabled { get; set; }
        public bool Input1LowAlarmEnabled { get; set; }
        public bool Input2HighAlarmEnabled { get; set; }
        public bool Input2LowAlarmEnabled { get; set; }
        public int StopAfterXReadings { get; set; }
        public decimal? BatteryLevel { get; set; }
    }
}
