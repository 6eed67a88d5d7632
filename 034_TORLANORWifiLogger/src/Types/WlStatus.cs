using System;

namespace TORLANOR.WifiLogger.Types
{
	
	
	/// <summary>
	/// Start modes use the low four bits and stop modes the high four, so one byte can hold one of
	/// each.
	/// </summary>
	[Flags]
	public enum LoggerStartStopMode
	{
		Unknown = 0x0,
		StartManual = 0x01,
		StartManualWithDelay = 0x02,
		StartAtSpecifiedTime = 0x04,
		StartNow = 0x08,
		NeverStop = 0x10,
		StopWhenFull = 0x20,
		StopAtSpecifiedTime = 0x40,
		StopAfterSpecifiedNumberOfReadings = 0x80
	}

	/// <summary>
	/// Bit flags of the instrument settings byte; several may be set at once.
	/// </summary>
	[Flags]
	public enum InstrumentSettings
	{
		/// <summary>
		/// When set, Sensor 1 high alarm and/or low alarms stick
		/// until reset by using '-SILENCE-' command 
		/// </summary>
		Sensor1AlarmHold = 0x01,
		/// <summary>
		/// When set, Sensor 1 is disabled.  
		/// Sensor 1 will not log readings or cause alarms
		/// </summary>
		Sensor1Disabled = 0x02,
		/// <summary>
		/// When set, Sensor 2 is disabled.  
		/// Sensor 2 will not log readings or cause alarms
		/// </summary>
		Sensor2Disabled = 0x04,
		/// <summary>
		/// When set, the LCD and OLED display in degrees F last recorded reading from Sensor 1, 
		/// otherwise the instrument displays in degrees C
		/// </summary>
		DisplayUnitsIsF = 0x08,
		/// <summary>
		/// When set, the Sensor 1 high alarm is enabled
		/// </summary>
		Sensor1HighAlarmEnabled = 0x10,
		/// <summary>
		/// When set, the Sensor 2 high alarm is enabled
		/// </summary>
		Sensor2HighAlarmEnabled = 0x20,
		/// <summary>
		/// When set, the Sensor 1 low alarm is enabled
		/// </summary>
		Sensor1LowAlarmEnabled = 0x40,
		/// <summary>
		/// When set, the Sensor 2 low alarm is enabled
		/// </summary>
		Sensor2LowAlarmEnabled = 0x80,
		Sensor1HighAlarmDisabled = Sensor1HighAlarmEnabled,
		Sensor2HighAlarmDisabled = Sensor2HighAlarmEnabled,
		Sensor1LowAlarmDisabled = Sensor1LowAlarmEnabled,
		Sensor2LowAlarmDisabled = Sensor2LowAlarmEnabled
	}
	
	
	/// <summary>
	/// Not flags: waiting states are 0x01 to 0x03, logging is 0x10 and stopped states are 0x20 and
	/// up.
	/// </summary>
	public enum LoggerStatus
	{
		Unknown = 0x00,
		WaitingToStartDelayed = 0x01,
		WaitingToStartTimedStart = 0x02,
		WaitingToStartManual = 0x03,
		Logging = 0x10,
		/// <summary>
		/// Stopped logging in response to #STOP6 command from USB
		/// </summary>
		StoppedManually = 0x20,
		/// <summary>
		/// Time specified by #SE3?? woc command
		/// </summary>
		StoppedTimedEnd = 0x21,
		/// <summary>
		/// Logger's Stop when Full flag is enabled and free space has been exhausted
		/// </summary>
		StoppedFull = 0x22,
		/// <summary>
		/// Specified number of readings has been taken
		/// </summary>
		StoppedAtQuantity = 0x23,
		/// <summary>
		/// Loggers internal battery is low
		/// </summary>
		StoppedLowBat = 0x24
	}
}
