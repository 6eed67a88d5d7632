using System;

namespace TORLANOR.ThermaDataLogger.Thermocouple
{
	/// <summary>
	/// The low nibble holds the start mode, with 0x08 added once logging has started. The high
	/// nibble holds the stop mode.
	/// </summary>
	[Flags]
	public enum TCLoggerStartStopModes:byte
	{
		Unknown = 0x00,
		ManualStart = 0x01,
		ManualStartWithStartDelay = 0x02,
		StartAtPredefinedTime=0x04,

		ManualStart_HasStarted = 0x08 | ManualStart,
		ManualStartWithStartDelay_HasStarted = 0x08 | ManualStartWithStartDelay,
		StartAtPredefinedTime_HasStarted = 0x08 | StartAtPredefinedTime,

		StopWithSoftware = 0x10,
		StopWhenFull = 0x20,
		StopAtPredefinedTime = 0x40,
		StopAfterNumberOfReadings = 0x80
	}

	public static class TCLoggerStartStopModesExtensions
	{
		/// <summary>
		/// Example: 0x29 (ManualStart_HasStarted | StopWhenFull) gives 0x09 here, and MakeStopOnly
		/// gives 0x20.
		/// </summary>
		public static TCLoggerStartStopModes MakeStartOnly(this TCLoggerStartStopModes value)
		{
			return (TCLoggerStartStopModes)((byte)value & 0x0f);
		}

		public static TCLoggerStartStopModes MakeStopOnly(this TCLoggerStartStopModes value)
		{
			return (TCLoggerStartStopModes)((byte)value & 0xf0);
		}
	}
}
