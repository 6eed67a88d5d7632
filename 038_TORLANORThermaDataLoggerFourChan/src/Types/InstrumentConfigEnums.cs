/*
 * Bit flags for the instrument configuration byte. The low four bits hold the display-unit,
 * log-mode, spare and sounder options, and the high four bits enable inputs 1 to 4.
 */
namespace TORLANOR.ThermaDataLogger.FourChannel.Protocol.Types
{
  using System;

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
    Input4Enabled =128,

    /// <summary>
    /// Aliases share bits, so for example LogInput1 | EnableSensor3 equals 16 | 64 = 80.
    /// </summary>
    None = 0,
    DegreesF = TemperatureDisplayedInF,
    UseCustomUnits = TemperatureDisplayedInF,
    MultipleLogsAllowed = MultipleLogs,
    EnableMultipleLogMode = MultipleLogs,
    RepeatableLog = MultipleLogs,
    LoggingStarted = MultipleLogs,
    ReadTimeAtLogStart = Spare,
    Sounder = EnableSounder,
    EnableAlarmBeep = EnableSounder,
    EnableSensor1 = Input1Enabled,
    LogInput1 = Input1Enabled,
    EnableSensor2 = Input2Enabled,
    LogInput2 = Input2Enabled,
    EnableSensor3 = Input3Enabled,
    LogInput3 = Input3Enabled,
    EnableSensor4 = Input4Enabled,
    LogInput4 = Input4Enabled
  }
}
