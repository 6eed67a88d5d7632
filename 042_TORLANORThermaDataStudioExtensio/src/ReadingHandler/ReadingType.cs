namespace TORLANOR.ThermaDataStudio.Extension.ReadingHandler
{
	/// <summary>
	/// Celsius is zero, so an uninitialised value reads as Celsius, not Unknown.
	/// </summary>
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
		RepresentsAudit
	}
}
