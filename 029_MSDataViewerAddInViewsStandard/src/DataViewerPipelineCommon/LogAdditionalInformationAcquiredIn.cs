namespace DataViewerPipelineCommon
{
    /// <summary>
    /// How the logger captured the log: the units it read in, or when it read its clock.
    /// </summary>
    public enum LogAdditionalInformationAcquiredIn
    {
        NotSpecified = 0,
        Celsius = 1,
        Fahrenheit = 2,
        AtLogStart = 3,
        AtReadingTime = 4,
        UNKNOWN = NotSpecified,
        CELSIUS = Celsius,
        Centigrade = Celsius,
        DegreesCentigrade = Celsius,
        DegreesC = Celsius,
        LogAcquiredInCelsius = Celsius,
        FAHRENHEIT = Fahrenheit,
        DegreesFahrenheit = Fahrenheit,
        DegreesF = Fahrenheit,
        LogAcquiredInFarenheit = Fahrenheit
    }
}
