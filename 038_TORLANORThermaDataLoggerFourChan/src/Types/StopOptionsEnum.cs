namespace TORLANOR.ThermaDataLogger.FourChannel.Protocol.Types
{
  /// <summary>
  /// Values are the wire bytes for how a log session ends; Unknown means no stop condition has been
  /// read or set.
  /// </summary>
  public enum StopOptionsEnum
  {
    Unknown = 0x00, 

    /// <summary>
    /// Finish logging when the record limit has been reached.
    /// </summary>
    StopWhenFull = 0x01,

    /// <summary>
    /// Finish logging after a specified number of readings has been taken.
    /// </summary>
    StopAfterXReadings = 0x02,
    
    /// <summary>
    /// Finish logging after a specific time and date.
    /// </summary>
    StopAtSpecifiedTime = 0x03,

    /// <summary>
    /// Finish logging when the user presses the 'Stop' button or an 'End Now' command 
    /// is sent from the software application.
    /// </summary>
    ManualButtonOrSoftware = 0x04,

    Manual = ManualButtonOrSoftware,
    EndOfBattery = ManualButtonOrSoftware,
    FilledLogger = StopWhenFull,
    NumberOfReadingsBased = StopAfterXReadings,
    TimeBased = StopAtSpecifiedTime,
    LogForTime = StopAtSpecifiedTime,
    UntilDateTime = StopAtSpecifiedTime,
  }
}
