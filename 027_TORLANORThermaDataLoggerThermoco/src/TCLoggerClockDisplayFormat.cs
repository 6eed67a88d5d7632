/*
 * Byte codes for showing the clock in 24-hour or 12-hour form.
 */
namespace TORLANOR.ThermaDataLogger.Thermocouple
{
	public enum TCLoggerClockDisplayFormat : byte
	{
		Unknown = 0,
		Format24Hour = 0x01,
		Format12Hour = 0x02
	}
}
