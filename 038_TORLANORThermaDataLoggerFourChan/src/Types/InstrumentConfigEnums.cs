namespace TORLANOR.ThermaDataLogger.FourChannel.Protocol.Types
{
  using System;

  /// <summary>
  /// Bit flags in one configuration byte; the upper four bits enable the four inputs.
  /// </summary>
  [Flags]
  public enum InstrumentConfigEnums 
  {
    TemperatureDisplayedInF = 1, 
    MultipleLogs = 2, 
    Spare = 4,
    EnableSounder = 8,
    
    Input1Enabled =16,
    Input2Enabled =32,
    Input3Enabled =64,
    Input4Enabled =128
  }
}
