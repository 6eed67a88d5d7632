/*
 * Sensor and manufacturer codes. In BaseSensorTypes, RH and RHPro are aliases of values 4 and 5.
 */
namespace TORLANOR.WifiLogger.Types
{
	public enum BaseSensorTypes
	{
		Unknown = 0,
		NotPresent = 1,
		InternalThermistor = 2,
		ExternalThermistorConnector = 3,
		HumidityTemperature = 4,
		HumidtyHumidity = 5,
		ThermocoupleK = 6,
		ThermocoupleT = 7,
		PT100 = 8,
		Infrared = 9,
		ExternalThermistorFixed = 10,
		WidestLimits = 15,
		RH = HumidityTemperature,
		RHPro = HumidtyHumidity,
	}

	public enum DeviceManufacturer
	{
        Unknown = 0,
        TORLANOR = 1,
        AlriVia = 2,
        TorlanorThermaQ = 3,
        AlriViaThermaQ = 4
	}
}
