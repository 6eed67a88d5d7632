/*
 * Action command codes; StartSession and Stop alias StartNow and StopNow.
 */
namespace TORLANOR.ThermaDataLogger.FourChannel.Protocol.Types
{
  public enum ActionPacketActionsEnum
  {
    Unknown = 0x00,
    StartNow = 0x01,
    StopNow = 0x02,
    FactoryReset = 0x03,
    StartSession = StartNow,
    Stop = StopNow,
  }
}
