namespace MSDataSource.AddInViews.Standard
{
    /// <summary>
    /// Class of the value a probe measures; the values match MSDataViewer's ProbeTypeClass.
    /// </summary>
    public enum ProbeTypeClass
    {
        SpecialItemVoltage = -3, SpecialItemHumidity = -2, SpecialItemTemperature = -1, Unknown = 0, Temperature = 1, Humidity = 2, Voltage = 3, TemperatureDoNotDisplay = 4,
        DigitalOutput = SpecialItemVoltage, DigitalInput = SpecialItemHumidity, Item = SpecialItemTemperature,
        RH = Humidity, HUMIDITY = Humidity, TemperatureType3 = TemperatureDoNotDisplay, TEMP_CYCLE_DEGC = Temperature,
        HumidityTemp = 5, TEMP_CYCLE_DEGF = 6, TEMP_CYCLE_KELVIN = 7, PRESSURE = 8, LINEAR_INDEX_10 = 9, LINEAR_INDEX_100 = 10, LIGHT_LEVEL = 11
    };
}
