/*
 * WaitingToStartDelayed is an alias of Waiting, so both have the value 1 and compare equal.
 */
namespace ThermaDataLoggerAddIn
{
	public enum LoggerStatus
	{
		Unknown = 0,
		Waiting = 1,
		Logging = 2,
		Stopped = 3,
		WaitingToStartDelayed = Waiting
	}
}
