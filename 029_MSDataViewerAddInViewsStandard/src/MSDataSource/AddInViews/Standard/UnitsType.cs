namespace MSDataSource.AddInViews.Standard
{
    /// <summary>
    /// Units type of the value; the values match MSDataViewer's UnitsType.
    /// </summary>
    public enum UnitsType
    {
        Unknown = 0, DegreesC = 1, DegreesF = 2, Kelvin = 3, Humidity = 4, Voltage = 5,
        Celsius = DegreesC, Fahrenheit = DegreesF
    };
}
