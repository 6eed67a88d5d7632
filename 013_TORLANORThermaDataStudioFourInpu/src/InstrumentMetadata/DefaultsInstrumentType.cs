/*
 * Describes a fallback four-sensor logger model by returning constants for every ILoggerType
 * property, so each read gives the same capabilities, ranges and limits. Its sensor list holds a
 * single DummySensorTypeImplementation whose limits are in degrees Celsius. FactorySettings
 * returns null instead of a settings object.
 */
using System;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;

namespace TORLANOR.ThermaDataStudio.FourInputLogger.InstrumentMetadata
{
	class DefaultsInstrumentType : ILoggerType
	{
		public string ModelCode { get => "Default"; }
		public string ModelTitle { get => "Default Instrument"; }
		public string ModelDescription { get => "Default Instrument"; }
		public string Barcode { get => string.Empty; }
		public bool IncludesInstrumentName { get => false; }
		public int InstrumentNameMaximumLength { get => 132; }
		public int NumberOfSensors { get => 4; }
		public int NumberOfReadingsInMemory { get => 16000; }
		/// <summary>
		/// Together with the maximum below, the reading interval spans 1 s to 255 min.
		/// </summary>
		public TimeSpan MinimumReadingInterval { get => TimeSpan.FromSeconds(1); } //Not to confuse with Reading Per Second
		/// <summary>
		/// 255 minutes is 15,300 s, or 4 h 15 min.
		/// </summary>
		public TimeSpan MaximumReadingInterval { get => TimeSpan.FromMinutes(255); } //Just about 4 hours
		public bool HasSeperateTransmissionInterval { get => false; }
		/// <summary>
		/// Both transmission bounds are zero, matching HasSeperateTransmissionInterval being false.
		/// </summary>
		public TimeSpan MinimumTransmissionInterval { get => TimeSpan.Zero; }
		public TimeSpan MaximumTransmissionInterval { get => TimeSpan.Zero; }
		public byte[] ImageOfInstrument { get => Array.Empty<byte>(); }
		public bool ProvidesBatteryInformation { get => false; }
		public bool ProvidesRSSIInformation { get => false; }
		public bool SupportsStartOnButton { get => true; }
		public bool SupportsStartBySoftware { get => false; }
		public bool SupportsStartAtSpecificTime { get => true; }
		public bool SupportsStartWithDelayAfterButtonPushed { get => true; }
		public bool SupportsStartWhenGoesBelowTemperature { get => true; }
		public bool SupportsStartWhenGoesAboveTemperature { get => true; }
		/// <summary>
		/// The start delay after a button press spans 0 s to 255 min, the same range as the reading
		/// interval.
		/// </summary>
		public TimeSpan MinimumStartDelayAfterButtonPushed { get => TimeSpan.FromSeconds(0);  }
		public TimeSpan MaximumStartDelayAfterButtonPushed { get => TimeSpan.FromMinutes(255); } //Just about 4 hours
		/// <summary>
		/// A new one-entry array is built on every get, so no two reads return the same instance.
		/// </summary>
		public ILoggerTypeSensorInformation[] SensorInformation { get => new ILoggerTypeSensorInformation[] { new DummySensorTypeImplementation()};}
		public bool SupportsStopByButton { get => true; }
		public bool SupportsStopWhenFull { get => true; }
		public bool SupportsStopAtTime { get => true; }
		public bool SupportsStopAtNumberOfReadings { get => true; }
		public bool SupportsStopWhenGoesBelowTemperature { get => true; }
		public bool SupportsStopWhenGoesAboveTemperature { get => true; }
		public bool CanRecoverFromPowerOutage { get => false; }
		public bool SupportsMultipleLogs { get => false; }
		public SubMinuteRecordingIntervalType SubMinuteRecordingIntervalsToOffer { get => SubMinuteRecordingIntervalType.NoIntervals; }
		//The default has no factory settings, so the default ones are loaded in.
		public ILoggerSettings  FactorySettings { get => null; }
	}

	/// <summary>
	/// Supplies fixed per-sensor limits for the default model, all in degrees Celsius.
	/// </summary>
	class DummySensorTypeImplementation : ILoggerTypeSensorInformation
	{
		public int MaxNoDecimalPlacesToShow { get => 1; }
		/// <summary>
		/// The error thresholds sit 0.5 °C beyond the alarm limits: alarms are set within -200.0 to
		/// 1372.0, and errors start beyond -200.5 and 1372.5.
		/// </summary>
		public decimal MaximumReadingBeforeErrInC { get => 1372.5m; }
		public decimal MinimumReadingBeforeErrInC { get => -200.5m; }
		public decimal MaximumAlarmLimitInC { get => 1372.0m; }
		public decimal MinimumAlarmLimitInC { get => -200.0m; }
		public bool SensorCanBeDisabled { get => true; }
		public bool HighAlarmCanBeDisabled { get => true; }
		public bool LowAlarmCanBeDisabled { get => true; }
		public bool SupportsSensorName { get => true; }
		/// <summary>
		/// Sensor names are capped at 32 bytes, not characters.
		/// </summary>
		public int MaximumNumberOfBytesInSensorName { get => 32; }
		public bool SupportsTrimmingInput { get => true; }
		/// <summary>
		/// Trim is bounded to plus or minus 5 °C.
		/// </summary>
		public decimal MaximumTrimAllowsInC { get => 5.0m; }
		public decimal MinimumTrimAllowsInC { get => -5.0m; }
		public SensorReadsType SensorReads { get => SensorReadsType.Temperature; }
	}
}
