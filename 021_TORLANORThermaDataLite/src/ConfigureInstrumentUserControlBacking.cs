/*
 * Holds the instrument settings the user edits, as a writable logger-settings object, plus a
 * per-sensor settings class for each input. Everything except Sensors is a plain auto-property
 * with no checks.
 */
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using System;
using System.Collections.Generic;
using System.Linq;
namespace TORLANOR.ThermaDataLite
{
    public class ConfigureInstrumentUserControlBacking : IWriteableLoggerSettings
	{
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
		/// Sensors keeps its entries in this private list, so no caller holds a reference to the
		/// stored collection.
		/// </summary>
		private readonly List<ISensorSettings> _sensors = new List<ISensorSettings>();
		public ISensorSettings[] Sensors 
			{
			// Each read returns a new array copy, so changing an element slot in the returned
			// array leaves the stored list unchanged.
			get { return _sensors.ToArray(); }
			set
				{
				// The list is cleared before the new values are added, so a null value leaves it
				// empty before AddRange throws.
				_sensors.Clear();
				_sensors.AddRange(value);
				}
			}
			
		
		public ReadingValue StartWhenPassingLimit { get; set; }
		public ReadingValue StopWhenPassingLimit { get; set; }
		public bool AuditEnable { get; set; }
		public System.Collections.Generic.IList<string> InstructionText { get; set; }
		
		public ReadingValueUnitsOrSpecialEnum DisplayUnitsForTemperature { get; set; }
	}
	
	public class ConfigureInstrumentUserControlBackingSensorSettings : IWriteableSensorSettings
	{
		public bool InputEnabled { get; set; }
		public string SensorName { get; set; }
		public bool HighAlarmEnabled { get; set; }
		public bool LowAlarmEnabled { get; set; }
		public ReadingValue HighLimit { get; set; }
		public ReadingValue LowLimit { get; set; }
		public bool AlarmIsLatching { get; set; }

		public TimeSpan ThisLogAlarmDelay { get; set; }
        public TimeSpan ThisTimeAlarmDelay { get; set; }
	}
}
