/*
 * Packs a logger's start and stop settings into one byte. The low nibble holds the start mode,
 * with 0x08 marking that logging has started, and the high nibble holds the stop mode. The
 * extension methods split a combined value back into its two halves. Many members are aliases that
 * share a value with another member.
 */
using System;

namespace TORLANOR.ThermaDataLogger.Thermocouple
{
	[Flags]
	public enum TCLoggerStartStopModes:byte
	{
		Unknown = 0x00,
		ManualStart = 0x01,
		ManualStartWithStartDelay = 0x02,
		StartAtPredefinedTime=0x04,

		/// <summary>
		/// Adding 0x08 keeps the start mode bits, so MakeStartOnly preserves the started flag.
		/// </summary>
		ManualStart_HasStarted = 0x08 | ManualStart,
		ManualStartWithStartDelay_HasStarted = 0x08 | ManualStartWithStartDelay,
		StartAtPredefinedTime_HasStarted = 0x08 | StartAtPredefinedTime,

		StopWithSoftware = 0x10,
		StopWhenFull = 0x20,
		StopAtPredefinedTime = 0x40,
		StopAfterNumberOfReadings = 0x80,

		StartManually = ManualStart,
		StartedByButton = ManualStart,
		StartWithDelay = ManualStartWithStartDelay,
		StartAt = StartAtPredefinedTime,
		StartWithPressureAndSoftware = ManualStart,
		StartWithSoftwareAndPressure = ManualStartWithStartDelay,
		SynchronizedStart = StartAtPredefinedTime,
		StoppedByButton = StopWithSoftware,
		WhenFull = StopWhenFull,
		StopAt = StopAtPredefinedTime,
		StopAfterXReadings = StopAfterNumberOfReadings,
		// A start mode and its variant count as the same start: here the variant is the mode once logging has started.
		StartOnButton = ManualStart,
		StartOnButtonAndStopOnAlarmOnce = ManualStart_HasStarted,
		StartOnAlarm = ManualStartWithStartDelay,
		StartOnAlarmAndStopOnAlarmOnce = ManualStartWithStartDelay_HasStarted,
		StartOnRTC = StartAtPredefinedTime,
		StartOnRTCAndStopOnAlarmOnce = StartAtPredefinedTime_HasStarted
	}

	public static class TCLoggerStartStopModesExtensions
	{
		/// <summary>
		/// Example: 0x2C, which is StartAtPredefinedTime_HasStarted with StopWhenFull, gives 0x0C.
		/// </summary>
		public static TCLoggerStartStopModes MakeStartOnly(this TCLoggerStartStopModes value)
		{
			return (TCLoggerStartStopModes)((byte)value & 0x0f);
		}

		/// <summary>
		/// For the same 0x2C this gives 0x20, StopWhenFull.
		/// </summary>
		public static TCLoggerStartStopModes MakeStopOnly(this TCLoggerStartStopModes value)
		{
			return (TCLoggerStartStopModes)((byte)value & 0xf0);
		}
	}
}
