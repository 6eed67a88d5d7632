/*
 * Converts a trim value to Celsius as a temperature difference, so no 32-degree offset applies.
 */
using TORLANOR.ThermaDataLogger.Thermocouple;

namespace TCLogger
{
      internal static class TCLoggerTrimExtensions
      {
            internal static decimal ToDegreesC(this TCLoggerTrim value)
            {
                  if (value.Units == TCLoggerTemperatureUnits.DegreesF)
                  {
                        // A 9 °F trim gives 9 / 1.8 = 5 °C.
                        return value.Value / 1.8M;
                  }

                  return value.Value;
            }
      }
}
