/*
 * Copies every logger setting, and the settings of each sensor, from a read-only ILoggerSettings2
 * into a writeable one, field by field. DefaultsManager uses it to fill a registry wrapper before
 * the wrapper is serialized.
 */
using TORLANOR.ThermaDataStudio.CommonInterfaces;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using TORLANOR.ThermaDataStudio.FourInputLogger.Interfaces;
namespace TORLANOR.ThermaDataStudio.FourInputLogger
{
    public static class LoggerSettingsExtensionMethods
    {
        /// <summary>
        /// Scalar settings are assigned first, then sensors by matching index; a null source or
        /// destination throws on the first assignment.
        /// </summary>
        internal static void CopySettingsFrom(this IWriteableLoggerSettings2 destination, ILoggerSettings2 source)
        {
            // InstrumentName is copied as well, so the destination takes on the source's identity;
            // DefaultsManager matches registry entries by this name.
            destination.InstrumentName = source.InstrumentName;

            destination.IntervalBetweenReadings = source.IntervalBetweenReadings;
            destination.IntervalBetweenTransmissions = source.IntervalBetweenTransmissions;
            destination.StartDelay = source.StartDelay;
            destination.LogStartsAutomaticallyAt = source.LogStartsAutomaticallyAt;
            destination.LogStopsAutomaticallyAt = source.LogStopsAutomaticallyAt;
            destination.StopAfterXReadings = source.StopAfterXReadings;
            destination.StartMode = source.StartMode;
            destination.StopMode = source.StopMode;
            destination.StartWhenPassingLimit = source.StartWhenPassingLimit;
            destination.StopWhenPassingLimit = source.StopWhenPassingLimit;
            destination.AuditEnable = source.AuditEnable;
            destination.InstructionText = source.InstructionText;
            destination.DisplayUnitsForTemperature = source.DisplayUnitsForTemperature;
            destination.MultipleLogsAllowed = source.MultipleLogsAllowed;
            destination.EnableSounder = source.EnableSounder;

            // The source's sensor count drives the loop, so destination.Sensors must have at least
            // as many entries; with four source sensors, indexes 0 to 3 are copied.
            for (int index = 0; index < source.Sensors.Length; index++)
            {
                // A destination sensor that is null or does not implement IWriteableSensorSettings
                // is skipped without error and keeps its old values.
                if (destination.Sensors[index] is IWriteableSensorSettings dstSensor)
                {
                    dstSensor.InputEnabled = source.Sensors[index].InputEnabled;
                    dstSensor.SensorName = source.Sensors[index].SensorName;
                    dstSensor.HighAlarmEnabled = source.Sensors[index].HighAlarmEnabled;
                    dstSensor.LowAlarmEnabled = source.Sensors[index].LowAlarmEnabled;
                    dstSensor.HighLimit = source.Sensors[index].HighLimit;
                    dstSensor.LowLimit = source.Sensors[index].LowLimit;
                    dstSensor.AlarmIsLatching = source.Sensors[index].AlarmIsLatching;
                    dstSensor.ThisLogAlarmDelay = source.Sensors[index].ThisLogAlarmDelay;
                    dstSensor.ThisTimeAlarmDelay = source.Sensors[index].ThisTimeAlarmDelay;
                }
            }
        }


    }
}
