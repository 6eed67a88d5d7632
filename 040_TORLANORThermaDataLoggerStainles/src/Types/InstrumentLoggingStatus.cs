namespace TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types {
    /// <summary>
    /// Unknown is 0, the default before the status has been read.
    /// </summary>
    public enum InstrumentLoggingStatus {
        Unknown,
        NeedsConfiguring,
        ReadyManuallyStartable,
        ReadyNotManuallyStartable,
        StartedButInDelay,
        Logging,
        Stopped
    }
}
