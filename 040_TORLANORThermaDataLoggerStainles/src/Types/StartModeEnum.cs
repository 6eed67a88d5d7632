namespace TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types {
    /// <summary>
    /// Unknown is 0, the default when no start mode is set.
    /// </summary>
    public enum StartModeEnum {
        Unknown,
        ManualStartWithDelay,
        StartAtTempFallingOrTimeOut,
        StartAtTempRisingOrTimeout,
        StartAtTime,

        // Names the Stainless Steel Pro add-in (019) uses for the same modes.
        StartWhenButtonPressed = ManualStartWithDelay,
        StartWhenTempFallsBelow = StartAtTempFallingOrTimeOut,
        TemperatureRange = StartAtTempFallingOrTimeOut,
        StartWhenTempRisesAboveThreshold = StartAtTempRisingOrTimeout,
        TemperatureThreshold = StartAtTempRisingOrTimeout,
        Timed = StartAtTime,
        Time = StartAtTime,
        StartAfterReadingInRange = StartAtTempFallingOrTimeOut,
        StartAfterUp = StartAtTempRisingOrTimeout,
        StartOnFixedDate = StartAtTime,
        ManualWithDelay = ManualStartWithDelay,
        FallingTemp = StartAtTempFallingOrTimeOut,
        RisingTemp = StartAtTempRisingOrTimeout,
        AbsoluteTimeAndDate = StartAtTime,
        // The mode 019 writes for its "starts when you say go" default: waiting for the start command.
        StartOnPowerOn = ManualStartWithDelay,
        // Names 019's switches list beside the modes above: this logger has no immediate start, and its button start is
        // ManualStartWithDelay. Values of their own that no packet carries, so no case repeats another's value.
        Immediate = 5,
        EnterPressButton = 6
    }
}
