/*
 * Sensor type byte codes; TMP450 is an alias sharing TypeT's value.
 */
namespace TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets
{
  public enum SensorTypeEnum
  {
    Unknown = 0x00, 
    TypeK = 0x01, 
    TypeT = 0x02,
    TMP450 = TypeT,
  }
}
