namespace TORLANOR.WifiLogger.Types
{
    /// <summary>
    /// Unit of a reading; 0 means not known.
    /// </summary>
    public enum TemperatureReadingType
    {
        Unknown = 0,
		/// <summary>
		/// In Degrees Celsius
		/// </summary>
		DegreesC = 1,
		/// <summary>
		/// In Degrees Fahrenheit
		/// </summary>
		DegreesF = 2,
		/// <summary>
		/// As a percentage
		/// </summary>
        RelativeHumidity = 3,
        Celsius = DegreesC,
        Fahrenheit = DegreesF,
        RelativeHumidityPercent = RelativeHumidity
    }
}
