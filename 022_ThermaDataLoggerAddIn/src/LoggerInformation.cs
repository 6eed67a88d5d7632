/*
 * Holds one logger's status and settings as a struct of public fields, covering clock, alarm
 * counts and limits, trims, calibration, delays, sensor options and readings. ILogger exposes it
 * through Info, and ILogger.SendSettings and SendSettingsDelegate take it as the settings to send.
 * As a value type, each assignment or property read yields a copy, so changing a field on the
 * value returned by Info changes only that copy. No field is checked or kept in step with another.
 */
using System;

namespace ThermaDataLoggerAddIn
{
	public struct LoggerInformation
	{
		/// <summary>
		/// In a default instance this is false, string fields are null and DateTime fields are
		/// DateTime.MinValue.
		/// </summary>
		public bool IsFilled;
		public DateTime RTC;
		public int NumberOfHighAlarmsInternal;
		public int NumberOfLowAlarmsInternal;
		public int NumberOfHighAlarmsExternal;
		public int NumberOfLowAlarmsExternal;
		public string SerialNumber;
		public double BatteryLevel;
		public string Title;
		public bool TemperatureScale;
		public bool LoggerInternalCalibrated;
		public bool LoggerExternalCalibrated;
		public bool SyncToPC;
		public bool PCinDST;
		public bool Hr12Clock;
		public bool Wrappable;
		public int NumberOfEntries;
		public DateTime LogStartTime;
		public int LogIntervalInSeconds;
		public bool InternalAlarmsEnabled;
		public ThermaDataLoggerTemperature InternalAlarmHighLimit;
		public ThermaDataLoggerTemperature InternalAlarmLowLimit;
		public ThermaDataLoggerOffset InternalTrim;
		public DateTime DateTimeInternalCalibrated;
		public bool ExternalAlarmsEnabled;
		public ThermaDataLoggerTemperature ExternalAlarmHighLimit;
		public ThermaDataLoggerTemperature ExternalAlarmLowLimit;
		public ThermaDataLoggerOffset ExternalTrim;
		public DateTime DateTimeExternalCalibrated;
		public long PCOffsetFromGMTInSeconds;
		public int StartDelayInSeconds;
		public string CalPassword;
		public int Sensor1Delay;
		public int Sensor2Delay;
		public int TotalSensor1Delay;
		public int TotalSensor2Delay;
		public bool LatchingAlarms;
		public bool InhibitLED;
		public bool Input1SpeciaslisationMSB;
		public bool Input1Speciaslisation;
		public bool Input1SpeciaslisationLSB;
		public bool Input2SpeciaslisationMSB;
		public bool Input2Speciaslisation;
		public bool Input2SpeciaslisationLSB;
		public ThermaDataLoggerTemperature Sensor1LastReading;
		public ThermaDataLoggerTemperature Sensor2LastReading;
		public LoggerStatus Status;
		public LoggerType Type;
		public byte Firmware;
		public byte Version;
		public byte Number;
		public int TotalLogReadings;
		public int RealTotalLogReadings;
		public bool TemperatureUnits;
		public int DecimalPlaces;
		public ThermaDataLoggerTemperature CurrentReading1;
		public ThermaDataLoggerTemperature CurrentReading2;
	}
}
