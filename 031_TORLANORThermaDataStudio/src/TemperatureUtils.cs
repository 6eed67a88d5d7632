namespace TORLANOR.ThermaDataStudio.Standard
{
    /// <summary>
    /// Celsius readings in the other temperature units; an offset (a difference) has no zero shift.
    /// </summary>
    public static class TemperatureUtils
    {
        public static decimal ConvertCelsiusToFahrenheit(decimal celsius)
        {
            return celsius * 1.8m + 32m;
        }

        public static decimal ConvertCelsiusToFahrenheitOffset(decimal celsiusOffset)
        {
            return celsiusOffset * 1.8m;
        }

        public static decimal ConvertCelsiusToKelvin(decimal celsius)
        {
            return celsius + 273.15m;
        }
    }
}
