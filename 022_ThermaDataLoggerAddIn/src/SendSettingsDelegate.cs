/*
 * Its signature matches ILogger.SendSettings(LoggerInformation), so that method can be assigned to
 * it.
 */
namespace ThermaDataLoggerAddIn
{
	public delegate bool SendSettingsDelegate( LoggerInformation settingsToSend );
}
