/*
 * Byte codes choosing whether a full logger stops or wraps around.
 */
namespace TORLANOR.ThermaDataLogger.Thermocouple
{
	public enum TCLoggerWrappingMode : byte
	{
		Unknown = 0,
		StopWhenFull = 0x01,
		Wraps = 0x02
	}
}
