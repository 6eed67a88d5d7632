/*
 * Lists the units a value can be in, with many extra names for the same six values.
 */
namespace MSDataSource.AddInViews
{
    /// <summary>
    /// Units type of the value; the values match MSDataViewer's UnitsType.
    /// </summary>
    public enum UnitsType
    {
        Unknown = 0, DegreesC = 1, DegreesF = 2, Kelvin = 3, Humidity = 4, Voltage = 5,
        /// <summary>
        /// Zero, the default of an unset field, reads as Unknown.
        /// </summary>
        NotApplicable = Unknown,
        Celsius = DegreesC, Celcius = DegreesC, celcius = DegreesC, Centigrade = DegreesC, CentigradeDegrees = DegreesC,
        DegC = DegreesC, Degrees_Celsius = DegreesC, SIUnits = DegreesC,
        Fahrenheit = DegreesF, Farenheit = DegreesF, fahrenheit = DegreesF, FahrenheitDegrees = DegreesF, FahrenheitTemperature = DegreesF,
        DegF = DegreesF, Degrees_Fahrenheit = DegreesF, UNITS_FAHRENHEIT = DegreesF, uFahrenheit = DegreesF, UnitsType_Imperial = DegreesF,
        K = Kelvin, KelvinTemperature = Kelvin,
        RelativeHumidity = Humidity, PercentageRH = Humidity,
        /// <summary>
        /// Pressure shares the value 5 with Voltage, so a cast from int or a switch cannot tell
        /// them apart.
        /// </summary>
        Pressure = Voltage
    };
}
