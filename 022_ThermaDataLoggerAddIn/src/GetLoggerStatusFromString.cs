/*
 * Declares two callback types that build an ILogger from a status string; one also takes a
 * connection string.
 */
namespace ThermaDataLoggerAddIn
{
	public delegate ILogger GetLoggerStatusConnectionDelegate( string connection, string getStatusString, bool getCurrentReadings );

	public delegate ILogger GetLoggerStatusDelegate( string getStatusString, bool getCurrentReadings );
}
