namespace TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types {
    /// <summary>
    /// Unknown is 0, the default when no start mode is set.
    /// </summary>
    public enum StartModeEnum {
        Unknown,
        ManualStartWithDelay,
        StartAtTempFallingOrTimeOut,
        StartAtTempRisingOrTimeout,
        StartAtTime
    }
}
