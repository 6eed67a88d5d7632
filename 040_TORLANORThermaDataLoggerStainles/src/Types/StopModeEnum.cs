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
        StopAtTime,

        // Names the Stainless Steel Pro add-in (019) uses for the same modes.
        NeverStop = StopWhenFull,
        StopAfterDown = StopAtTempFalling,
        StopOnFixedDate = StopAtTime,
        // No mode of this logger has these meanings: values of their own.
        EnterPressButton = 6,
        StopAfterDown720 = 7,
        StopAfterDown1440 = 8
    }
}
