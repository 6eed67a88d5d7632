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
        EnterPressButton = ManualStartWithDelay,
        StartAfterReadingInRange = StartAtTempFallingOrTimeOut,
        StartAfterUp = StartAtTempRisingOrTimeout,
        StartOnFixedDate = StartAtTime,
        ManualWithDelay = ManualStartWithDelay,
        FallingTemp = StartAtTempFallingOrTimeOut,
        RisingTemp = StartAtTempRisingOrTimeout,
        AbsoluteTimeAndDate = StartAtTime,
        // No mode of this logger starts at power-on (immediately): a value of its own.
        StartOnPowerOn = 5,
        Immediate = StartOnPowerOn
    }
}
