/*
 * Builds an editable snapshot of an ILoggerSettings. The constructor reads every instrument-level
 * property of source once into settable auto-properties, so reassigning a property on either
 * object afterwards does not affect the other. Each source sensor is wrapped together with the
 * logger type's SensorInformation entry at the same index, and the wrappers form the Sensors
 * array. The serial number and the update delegate are only stored by the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using TORLANOR.WifiLogger.Types;

namespace TORLANOR.ThermaDataWiFi.AutoArchiving.Common.Pages
{
    /// <summary>
    /// Editable copy of an instrument's settings for the auto-archive dialog: the instrument values
    /// are copied once, and each sensor becomes an AutoArchiveInstrumentSensorSettings bounded by
    /// the logger type's information for that sensor.
    /// </summary>
    public class AutoArchiveInstrumentSettings : Observable, ILoggerSettings
    {
        private readonly SerialNumber serialNumber;
        private readonly Action<SerialNumber, TemperatureStorage.SensorSource, decimal, decimal, bool, bool, string, decimal, DateTime, BaseSensorTypes> updateInstrumentSettings;

        public AutoArchiveInstrumentSettings(ILoggerSettings source, SerialNumber serialNumber, ILoggerType loggerType,
            Action<SerialNumber, TemperatureStorage.SensorSource, decimal, decimal, bool, bool, string, decimal, DateTime, BaseSensorTypes> updateInstrumentSettings)
        {
            this.serialNumber = serialNumber;
            this.updateInstrumentSettings = updateInstrumentSettings;
            InstrumentName = source.InstrumentName;
            IntervalBetweenReadings = source.IntervalBetweenReadings;
            IntervalBetweenTransmissions = source.IntervalBetweenTransmissions;
            StartDelay = source.StartDelay;
            LogStartsAutomaticallyAt = source.LogStartsAutomaticallyAt;
            LogStopsAutomaticallyAt = source.LogStopsAutomaticallyAt;
            StopAfterXReadings = source.StopAfterXReadings;
            StartMode = source.StartMode;
            StopMode = source.StopMode;
            // Sensor i is paired with loggerType.SensorInformation[i], so the logger type must
            // have an entry for every index of source.Sensors. For example, two source sensors
            // need SensorInformation entries 0 and 1, or the lookup fails. ToArray builds the
            // wrappers once, so every read of Sensors returns the same objects.
            Sensors = source.Sensors.Select((s, i) => (ISensorSettings)new AutoArchiveInstrumentSensorSettings(s, loggerType.SensorInformation[i])).ToArray();
            StartWhenPassingLimit = source.StartWhenPassingLimit;
            StopWhenPassingLimit = source.StopWhenPassingLimit;
            AuditEnable = source.AuditEnable;
            InstructionText = source.InstructionText;
            DisplayUnitsForTemperature = source.DisplayUnitsForTemperature;
        }

        public string InstrumentName { get; set; }
        public TimeSpan IntervalBetweenReadings { get; set; }
        public TimeSpan IntervalBetweenTransmissions { get; set; }
        public TimeSpan StartDelay { get; set; }
        public DateTimeOrNotSpecified LogStartsAutomaticallyAt { get; set; }
        public DateTimeOrNotSpecified LogStopsAutomaticallyAt { get; set; }
        public int StopAfterXReadings { get; set; }
        public StartModeEnum StartMode { get; set; }
        public StopModeEnum StopMode { get; set; }
        /// <summary>
        /// Because the setter is private, callers cannot assign a new array, but the slots of the
        /// existing array can still be written.
        /// </summary>
        public ISensorSettings[] Sensors { get; private set; }
        public ReadingValue StartWhenPassingLimit { get; set; }
        public ReadingValue StopWhenPassingLimit { get; set; }
        public bool AuditEnable { get; set; }
        public IList<string> InstructionText { get; set; }
        public ReadingValueUnitsOrSpecialEnum DisplayUnitsForTemperature { get; set; }
    }
}
