/*
 * Unit selector, 0 for Celsius and 1 for Fahrenheit; the other members are spelling aliases.
 */
namespace TORLANOR.ThermaDataLogger.FourChannel.Protocol.Types
{
  public enum TemperatureReadingType
  {
    DegreesC = 0,
    DegreesF = 1,
    CDegrees = DegreesC,
    Celcius = DegreesC,
    Celsius = DegreesC,
    Degrees_C = DegreesC,
    Fahrenheit = DegreesF,
    Degrees_F = DegreesF,
    DegreesFahrenheit = DegreesF,
  }
}
