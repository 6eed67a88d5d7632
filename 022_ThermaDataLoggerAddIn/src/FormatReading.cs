/*
 * Declares a callback type that formats an input type's integer reading as display text.
 */
namespace ThermaDataLoggerAddIn
{
	public delegate string FormatReadingDelagate( InputType inputType, int value );
}
