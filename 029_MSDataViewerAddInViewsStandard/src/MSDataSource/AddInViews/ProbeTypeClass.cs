namespace MSDataSource.AddInViews
{
    /// <summary>
    /// Class of the value a probe measures; the values match MSDataViewer's ProbeTypeClass.
    /// </summary>
    public enum ProbeTypeClass
    {
        SpecialItemVoltage = -3, SpecialItemHumidity = -2, SpecialItemTemperature = -1, Unknown = 0, Temperature = 1, Humidity = 2, Voltage = 3, TemperatureDoNotDisplay = 4,
        TAg = Temperature, TORLANORProbe = Temperature,
        RelativeHumidity = Humidity, HumidityProbe = Humidity,
        Volts = Voltage
    };
}
