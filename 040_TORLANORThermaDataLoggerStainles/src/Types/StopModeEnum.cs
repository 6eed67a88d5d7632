namespace TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types {
    /// <summary>
    /// Unknown is 0, the default when no stop mode is set.
    /// </summary>
    public enum StopModeEnum {
        Unknown,
        StopWhenFull,
        StopAtXReadings,
        StopAtTempFalling,
        StopAtTempRising,
        StopAtTime
    }
}
