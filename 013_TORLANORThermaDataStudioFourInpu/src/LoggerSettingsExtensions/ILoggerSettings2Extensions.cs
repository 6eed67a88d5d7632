using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using TORLANOR.ThermaDataStudio.FourInputLogger.Interfaces;
using System.Collections.Generic;

namespace TORLANOR.ThermaDataStudio.FourInputLogger.LoggerSettingsExtensions
{
	/// <summary>
	/// Provides extension methods for ILoggerSettings2.
	/// </summary>
	/// <remarks>These cannot be defined in TORLANOR.ThermaDataStudio.FourInputLogger, because they use methods and types defined there, too. We cannot add a dependancy, as this
	/// would cause a circular dependancy.</remarks>
	public static class ILoggerSettings2Extensions
	{
		/// <summary>
		/// Clones an ILoggerSettings interface, converting it to an IWriteableLoggerSettings interface
		/// </summary>
		/// <param name="source">The original interface.</param>
		/// <returns>A new Clone.</returns>
		internal static IWriteableLoggerSettings2 CloneAsWriteable(this ILoggerSettings2 source)
		{

			// The scalar settings are assigned across, while each sensor entry is rebuilt below as
			// a new object, so editing the clone's sensors leaves the source's sensor objects
			// untouched.
			ConfigureInstrumentUserControlBacking newSettings = new ConfigureInstrumentUserControlBacking();

			//copy each of the properties
			newSettings.InstrumentName = source.InstrumentName;
			newSettings.IntervalBetweenReadings = source.IntervalBetweenReadings;
			newSettings.IntervalBetweenTransmissions = source.IntervalBetweenTransmissions;
			newSettings.StartDelay = source.StartDelay;
			newSettings.LogStartsAutomaticallyAt = source.LogStartsAutomaticallyAt;
			newSettings.LogStopsAutomaticallyAt = source.LogStopsAutomaticallyAt;
			newSettings.StopAfterXReadings = source.StopAfterXReadings;
			newSettings.StartMode = source.StartMode;
			newSettings.StopMode = source.StopMode;
			newSettings.StartWhenPassingLimit = source.StartWhenPassingLimit;
			newSettings.StopWhenPassingLimit = source.StopWhenPassingLimit;
			newSettings.AuditEnable = source.AuditEnable;
			newSettings.InstructionText = source.InstructionText;
			newSettings.DisplayUnitsForTemperature = source.DisplayUnitsForTemperature;
			newSettings.MultipleLogsAllowed = source.MultipleLogsAllowed;
			newSettings.EnableSounder = source.EnableSounder;
			List<IWriteableSensorSettings> SensorsList = new List<IWriteableSensorSettings>();
			
			//Checks to see if one sensor is enabled, so that if none are enabled we can just force one on.
			int enabledChannels = 0;
			// The count must be complete before the loop below, because it decides the enabled
			// flag for every channel. If source.Sensors is null, this throws. If it is empty, the
			// count is 0, the loop never runs and Sensors becomes an empty array.
			foreach(ISensorSettings ss in source.Sensors)
			{
				if(ss.InputEnabled)
				{
					enabledChannels++;
				}
			}

			for (int i = 0; i < source.Sensors.Length; i++)
			{
				
				// Each sensor is given newSettings.SetIsDirty, so it reports back to the new
				// object rather than to the source.
				ConfigureInstrumentUserControlBackingSensorSettings sensor = new ConfigureInstrumentUserControlBackingSensorSettings(newSettings.SetIsDirty);
				// When no channel is enabled, every channel is switched on, not just one. For
				// example, four disabled inputs come back as four enabled ones.
				if (enabledChannels == 0)
				{
					sensor.InputEnabled = true;	//Sets them so that they're enabled so they can be worked on
				}
				else
				{
					// Once at least one channel is on, each flag is copied unchanged.
					sensor.InputEnabled = source.Sensors[i].InputEnabled;
				}
				sensor.SensorName = source.Sensors[i].SensorName;
				sensor.HighAlarmEnabled = source.Sensors[i].HighAlarmEnabled;
				sensor.LowAlarmEnabled = source.Sensors[i].LowAlarmEnabled;
				sensor.HighLimit = source.Sensors[i].HighLimit;
				sensor.LowLimit = source.Sensors[i].LowLimit;
				sensor.AlarmIsLatching = source.Sensors[i].AlarmIsLatching;
				sensor.ThisLogAlarmDelay = source.Sensors[i].ThisLogAlarmDelay;
				sensor.ThisTimeAlarmDelay = source.Sensors[i].ThisTimeAlarmDelay;
				SensorsList.Add(sensor);
			}

			// Order is kept, so entry i matches source.Sensors[i].
			newSettings.Sensors = SensorsList.ToArray();

			return newSettings;
		}
	}
}
