/*
 * Contract shared by every source of logger settings (the settings control, stored defaults and
 * the factory defaults), so one sending path can take any of them. It extends
 * INotifyPropertyChanged so that bound editors can follow changes.
 */
using System;
using System.ComponentModel;
using TORLANOR.ThermaDataLogger.Thermocouple;

namespace TCLogger
{
    /// <summary>
    /// The settings sent to a TC logger, whether from the settings control, a stored default or
    /// the factory defaults.
    /// </summary>
    public interface ILoggerSettings : INotifyPropertyChanged
    {
        string DeviceName { get; set; }
        TCLoggerTemperature Input1HighLimit { get; set; }
        TCLoggerTemperature Input1LowLimit { get; set; }
        TCLoggerTemperature Input2HighLimit { get; set; }
        TCLoggerTemperature Input2LowLimit { get; set; }
        /// <summary>
        /// Durations are TimeSpan values here. ConfigPacketWrapper shows that the packet holds them
        /// as whole seconds in ushort fields, so sub-second parts and values over 65535 s do not
        /// survive a round trip through it.
        /// </summary>
        TimeSpan IntervalBetweenReadings { get; set; }
        DateTime? LogStartsAutomaticallyAt { get; set; }
        DateTime? LogStopsAutomaticallyAt { get; set; }
        NumberOfInputsEnum NumberOfInputs { get; set; }
        TimeSpan StartDelay { get; set; }
        TCLoggerStartStopModes StartStopMode { get; set; }
        TimeSpan ThisLogAlarmDelayInput1 { get; set; }
        TimeSpan ThisLogAlarmDelayInput2 { get; set; }
        TimeSpan ThisTimeAlarmDelayInput1 { get; set; }
        TimeSpan ThisTimeAlarmDelayInput2 { get; set; }
        bool Input1HighAlarmEnabled { get; set; }
        bool Input1LowAlarmEnabled { get; set; }
        bool Input2HighAlarmEnabled { get; set; }
        bool Input2LowAlarmEnabled { get; set; }
        /// <summary>
        /// An int here, while the packet stores the count as a uint.
        /// </summary>
        int StopAfterXReadings { get; set; }
        /// <summary>
        /// Nullable; ConfigPacketWrapper writes null as level 0.
        /// </summary>
        decimal? BatteryLevel { get; set; }
    }
}
