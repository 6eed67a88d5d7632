/*
 * Byte codes for thermocouple types K and T, plus aliases and WidestLimits.
 */
namespace TORLANOR.ThermaDataLogger.Thermocouple
{
	public enum ThermoCoupleInputType : byte
	{
		Unknown = 0,
		TypeK = 0x01,
		TypeT = 0x02,
		WidestLimits = 0xff,
		Type_K_5TC = TypeK,
		Type_T_6TC = TypeT,
		Type_T = TypeT,
		LoggerVoltage = WidestLimits
	}
}
