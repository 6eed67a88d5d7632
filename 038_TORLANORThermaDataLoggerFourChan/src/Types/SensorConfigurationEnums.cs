/*
 * Bit flags for per-input alarm limits in one byte: input n (1 to 4) uses bit 2(n-1) for its high
 * limit and the next bit for its low limit.
 */
namespace TORLANOR.ThermaDataLogger.FourChannel.Protocol.Types
{
  using System;

  [Flags]
  public enum SensorConfigurationEnums
  {
    Unknown = 0x00,
    /// <summary>
    /// For example, input 3 high is 1 &lt;&lt; 4 = 0x10 and input 3 low is 0x20; all eight limits
    /// together make 0xFF.
    /// </summary>
    HighLimitOneEnabled = 0x01,
    LowLimitOneEnabled = 0x02,
    HighLimitTwoEnabled = 0x04,
    LowLimitTwoEnabled = 0x08,
    HighLimitThreeEnabled = 0x10,
    LowLimitThreeEnabled = 0x20,
    HighLimitFourEnabled = 0x40,
    LowLimitFourEnabled = 0x80,
    /// <summary>
    /// The remaining members are alternative names with identical values. Combining Input2HighLimit
    /// and Sensor2HighLimitEnabled sets the single bit 0x04, and ToString or HasFlag cannot tell
    /// which alias was used.
    /// </summary>
    None = Unknown,
    HighLimitSensor1Enabled = HighLimitOneEnabled,
    LowLimitSensor1Enabled = LowLimitOneEnabled,
    Sensor1HighLimitEnabled = HighLimitOneEnabled,
    Sensor1LowLimitEnabled = LowLimitOneEnabled,
    SensorOneHighLimitEnabled = HighLimitOneEnabled,
    SensorOneLowLimitEnabled = LowLimitOneEnabled,
    Input1HighLimit = HighLimitOneEnabled,
    Input1LowLimit = LowLimitOneEnabled,
    HighLimitSensor2Enabled = HighLimitTwoEnabled,
    LowLimitSensor2Enabled = LowLimitTwoEnabled,
    Sensor2HighLimitEnabled = HighLimitTwoEnabled,
    Sensor2LowLimitEnabled = LowLimitTwoEnabled,
    SensorTwoHighLimitEnabled = HighLimitTwoEnabled,
    SensorTwoLowLimitEnabled = LowLimitTwoEnabled,
    Input2HighLimit = HighLimitTwoEnabled,
    Input2LowLimit = LowLimitTwoEnabled,
    HighLimitSensor3Enabled = HighLimitThreeEnabled,
    LowLimitSensor3Enabled = LowLimitThreeEnabled,
    Sensor3HighLimitEnabled = HighLimitThreeEnabled,
    Sensor3LowLimitEnabled = LowLimitThreeEnabled,
    SensorThreeHighLimitEnabled = HighLimitThreeEnabled,
    SensorThreeLowLimitEnabled = LowLimitThreeEnabled,
    Input3HighLimit = HighLimitThreeEnabled,
    Input3LowLimit = LowLimitThreeEnabled,
    HighLimitSensor4Enabled = HighLimitFourEnabled,
    LowLimitSensor4Enabled = LowLimitFourEnabled,
    Sensor4HighLimitEnabled = HighLimitFourEnabled,
    Sensor4LowLimitEnabled = LowLimitFourEnabled,
    SensorFourHighLimitEnabled = HighLimitFourEnabled,
    SensorFourLowLimitEnabled = LowLimitFourEnabled,
    Input4HighLimit = HighLimitFourEnabled,
    Input4LowLimit = LowLimitFourEnabled,
  }
}
