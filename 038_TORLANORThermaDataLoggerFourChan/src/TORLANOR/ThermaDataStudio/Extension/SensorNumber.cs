/*
 * Byte codes S0 to S6; ProductionPacket passes S0 when reading a SerialKey.
 */
namespace TORLANOR.ThermaDataStudio.Extension
{
  public enum SensorNumber
  {
    S0 = 0x00,
    S1 = 0x01,
    S2 = 0x02,
    S3 = 0x03,
    S4 = 0x04,
    S5 = 0x05,
    S6 = 0x06,
  }
}
