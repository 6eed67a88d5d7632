/*
 * Declares a callback type that takes no arguments and returns nothing.
 */
namespace ThermaDataLoggerAddIn
{
	public delegate void LoggerFunctionDelegate();
}
