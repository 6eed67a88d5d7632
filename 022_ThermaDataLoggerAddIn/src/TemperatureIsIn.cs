/*
 * Fahrenheit is an alias of DegreesF, and the default value, zero, is Unknown.
 */
namespace ThermaDataLoggerAddIn
{
	public enum TemperatureIsIn
	{
		Unknown = 0,
		DegreesC = 1,
		DegreesF = 2,
		RelativeHumidity = 3,
		Fahrenheit = DegreesF
	}
}
