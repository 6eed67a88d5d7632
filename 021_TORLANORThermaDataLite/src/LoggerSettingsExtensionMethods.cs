/*
 * Copies one logger's settings from a read-only source onto a writable destination: first the
 * logger-level fields, then each sensor, paired by array index.
 */
using TORLANOR.ThermaDataStudio.CommonInterfaces2;

namespace TORLANOR.ThermaDataLite
{
    public static class LoggerSettingsExtensionMethods
    {
        public static void CopySettingsFrom(this IWriteableLoggerSettings destination, ILoggerSettings source)
        {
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

            // The loop runs over the source's sensor count, so the destination needs at least that
            // many entries or indexing throws; destination sensors not exposed as
            // IWriteableSensorSettings are skipped, and any beyond the source count are left
            // untouched.
            for (int i = 0; i < source.Sensors.Length; i++)
                if (destination.Sensors[i] is IWriteableSensorSettings destinationSensor)
                {
                    // Only these nine per-sensor values are copied, for example limits, alarm
                    // flags and both alarm delays; any other sensor property on the destination
                    // keeps its value.
                    destinationSensor.InputEnabled = source.Sensors[i].InputEnabled;
                    destinationSensor.SensorName = source.Sensors[i].SensorName;
                    destinationSensor.HighAlarmEnabled = source.Sensors[i].HighAlarmEnabled;
                    destinationSensor.LowAlarmEnabled = source.Sensors[i].LowAlarmEnabled;
                    destinationSensor.HighLimit = source.Sensors[i].HighLimit;
                    destinationSensor.LowLimit = source.Sensors[i].LowLimit;
                    destinationSensor.AlarmIsLatching = source.Sensors[i].AlarmIsLatching;
                    destinationSensor.ThisLogAlarmDelay = source.Sensors[i].ThisLogAlarmDelay;
                    destinationSensor.ThisTimeAlarmDelay = source.Sensors[i].ThisTimeAlarmDelay;
                }
        }
    }
}
