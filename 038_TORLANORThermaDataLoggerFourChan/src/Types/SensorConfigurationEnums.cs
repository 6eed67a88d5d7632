namespace TORLANOR.ThermaDataLogger.FourChannel.Protocol.Types
{
  using System;

  /// <summary>
  /// One byte with a high and low alarm enable bit per input, in pairs from the lowest bit.
  /// </summary>
  [Flags]
  public enum SensorConfigurationEnums
  {
    Unknown = 0x00,
    HighLimitOneEnabled = 0x01,
    LowLimitOneEnabled = 0x02,
    HighLimitTwoEnabled = 0x04,
    LowLimitTwoEnabled = 0x08,
    HighLimitThreeEnabled = 0x10,
    LowLimitThreeEnabled = 0x20,
    HighLimitFourEnabled = 0x40,
    LowLimitFourEnabled = 0x80,
  }
}
