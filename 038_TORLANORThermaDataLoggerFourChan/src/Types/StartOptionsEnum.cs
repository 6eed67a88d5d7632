namespace TORLANOR.ThermaDataLogger.FourChannel.Protocol.Types
{
  /// <summary>
  /// Values are the wire bytes. Both options may wait in standby or start immediately after a
  /// delay, always into a new log session.
  /// </summary>
  public enum StartOptionsEnum
  {
    Unknown = 0x00, 

    /// <summary>
    /// Start on software command or button press and then either put into standby mode or  
    /// start logging instantly after the delay. Logging starts to a new log session.
    /// </summary>
    StartWithSoftwareOrButtonWithDelay = 0x01,

    /// <summary>
    /// Start at specific time - on software command or button press and then either 
    /// put into standby mode or start logging instantly after the delay. Logging starts to a new log session.
    /// </summary>
    StartAtSpecifiedTime = 0x02,

    ImmediateStart = StartWithSoftwareOrButtonWithDelay,
    DelayedStart = StartWithSoftwareOrButtonWithDelay,
    ButtonBased = StartWithSoftwareOrButtonWithDelay,
    TimeBased = StartAtSpecifiedTime,
    StartAtTimeOfDay = StartAtSpecifiedTime,
    ManualStart = 0x03,
  }
}
