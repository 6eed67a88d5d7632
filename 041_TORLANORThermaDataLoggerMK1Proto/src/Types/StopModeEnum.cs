namespace TORLANOR.ThermaDataLoggerMK1.Protocol.Types
{
    /// <summary>
    /// Logger stop modes; the "WithButton" variants also allow a button press to stop logging. Zero
    /// marks an unrecognised value.
    /// </summary>
    public enum StopModeEnum
    {
        Unknown=0,
        Manual=1,
        StopWhenFull=2,
        StopAtTime=3,
        StopAtXReadings=4,
        StopOnButton=5,
        StopWhenFullWithButton=6,
        StopAtTimeWithButton=7,
        StopAtXReadingsWithButton=8,
        AtDateAndTime = StopAtTime,
        DefinedDurations = StopAtXReadings,
        /// <summary>
        /// Names used by the add-in's other loggers; the logger never reports these.
        /// </summary>
        WhenReset = 9,
        AfterDurationInHours = 10,
        Period24Hour = 11,
        SensorValueRising = 12,
        SensorValueFalling = 13,
        SensorValueNoChange = 14
    }
}
