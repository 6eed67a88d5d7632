/*
 * Lists input kinds: after None (0), members count up from 1 to MetalTemperature (7), and the
 * default value is None, not Unknown.
 */
namespace ThermaDataLoggerAddIn
{
	public enum InputType
	{
		Unknown = -1,
		None = 0,
		ThermaDataLoggerInput,
		Temperature,
		RemoteTemperature,
		Humidity,
		Voltage,
		HumidityTemperature,
		MetalTemperature
	}
}
