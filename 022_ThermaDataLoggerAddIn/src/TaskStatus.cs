/*
 * Failed is -1, Pending is 0 and so the default value, and Completed is 1.
 */
namespace ThermaDataLoggerAddIn
{
	public enum TaskStatus
	{
		Failed = -1,
		Pending = 0,
		Completed = 1
	}
}
