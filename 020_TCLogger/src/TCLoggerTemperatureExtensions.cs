/*
 * Converts thermocouple temperatures between Celsius and Fahrenheit. Each conversion first goes
 * through ToDegreesC, then builds a new value that keeps the input type and error flag.
 */
using TORLANOR.ThermaDataLogger.Thermocouple;

namespace TCLogger
{
      internal static class TCLoggerTemperatureExtensions
      {
            internal static TCLoggerTemperature ToUnits(this TCLoggerTemperature value, TCLoggerTemperatureUnits units)
            {
                  if (units == TCLoggerTemperatureUnits.DegreesC)
                  {
                        return new TCLoggerTemperature(units, value.InputType) { Value = value.ToDegreesC(), IsError = value.IsError };
                  }
                  else
                  {
                        // Any unit other than DegreesC is treated as Fahrenheit. For example, 100
                        // °C gives 32 + 100 × 1.8 = 212.
                        return new TCLoggerTemperature(units, value.InputType) { Value = 32.0M + (value.ToDegreesC() * 1.8M), IsError = value.IsError };
                  }
            }

            internal static TCLoggerTemperature ToDegreesCTemperature(this TCLoggerTemperature value)
            {
                  return new TCLoggerTemperature(TCLoggerTemperatureUnits.DegreesC, value.InputType) { Value = value.ToDegreesC(), IsError = value.IsError };
            }

            internal static decimal ToDegreesC(this TCLoggerTemperature value)
            {
                  if (value.Units == TCLoggerTemperatureUnits.DegreesF)
                  {
                        // A value of 212 °F gives (212 − 32) / 1.8 = 100. Values in any other unit
                        // are returned unchanged.
                        return (value.Value - 32.0M) / 1.8M;
                  }

                  return value.Value;
            }
      }
}
