/*
 * Sensor numbers stored as a byte; Logger, Sensor and Sensor1 alias S0 or S1.
 */
namespace TORLANOR.ThermaDataStudio.Extension
{
	public enum SensorNumber : byte
	{
		S0 = 0,
		S1 = 1,
		S2 = 2,
		S3 = 3,
		S4 = 4,
		S5 = 5,
		S6 = 6,
		All = 7,
		Logger = S0,
		Sensor = S1,
		Sensor1 = S0,
	}
}
