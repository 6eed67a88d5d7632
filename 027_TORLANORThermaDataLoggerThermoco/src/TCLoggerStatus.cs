/*
 * Byte status codes: 0x01 to 0x03 mean waiting to start, 0x10 means logging and 0x20 to 0x23 mean
 * stopped; the last five members are aliases.
 */
namespace TORLANOR.ThermaDataLogger.Thermocouple
{
	public enum TCLoggerStatus : byte
	{
		Unknown = 0,

		WaitToStart_Delayed = 0x01,
		WaitToStart_Timed = 0x02,
		WaitToStart_Manual = 0x03,

		Logging = 0x10,

		StoppedManually = 0x20,
		StoppedTimedEnd = 0x21,
		StoppedFull = 0x22,
		StoppedAtRequestedQuantity = 0x23,

		NotLogging = WaitToStart_Manual,
		InStartDelay = WaitToStart_Delayed,
		WaitingForStartTime = WaitToStart_Timed,
		Stopped = StoppedManually,
		Concluded = StoppedTimedEnd
	}
}
