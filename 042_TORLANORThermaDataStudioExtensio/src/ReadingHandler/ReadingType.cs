/*
 * Names the kinds of value a reading can hold; later members are aliases that reuse earlier
 * values.
 */
namespace TORLANOR.ThermaDataStudio.Extension.ReadingHandler
{
	public enum ReadingType
	{
		Celsius,
		Fahrenheit,
		Humidity,
		Voltage,
		Current,
		Kelvin,
		Ph,
		Unknown,
		Disabled,
		Error,
		RepresentsAudit,
		Count,
		CountPerSecond,
		TDSData,
		Peak,
		/// <summary>
		/// Each alias shares its target's number, so Enum.Parse of "RH" yields Humidity, and
		/// ToString on a shared value may return any name holding it.
		/// </summary>
		Temperature = Celsius,
		TemperatureC = Celsius,
		temperature = Celsius,
		TDSDataCentigrade = Celsius,
		TemperatureF = Fahrenheit,
		TemperatureFahrenheit = Fahrenheit,
		TDSDataFahrenheit = Fahrenheit,
		Feels = Fahrenheit,
		EvaporatorProbe = Kelvin,
		RH = Humidity,
		voltage = Voltage,
		integer = Count
	}
}
