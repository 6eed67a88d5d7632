/*
 * Declares a callback type that formats an input type and an integer offset as display text.
 */
namespace ThermaDataLoggerAddIn
{
	public delegate string FormatOffsetDelegate( InputType inputType, int offseValue );
}
