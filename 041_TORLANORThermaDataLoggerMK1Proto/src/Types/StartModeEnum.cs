using System.Linq;

namespace TORLANOR.ThermaDataLoggerMK1.Protocol.Types
{
    /// <summary>
    /// Values are stored as the logger's start mode; zero means the value read from the data was
    /// not recognised. Temperature-triggered modes depend on a set point held elsewhere.
    /// </summary>
    public enum StartModeEnum
    {
        /// <summary>
        /// Unknown value returned from data
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Logger will begin as a result of a button press, and a postive delay
        /// </summary>
        StartOnButtonWithDelay = 1,
        /// <summary>
        /// Logger begins immediatly
        /// </summary>
        StartNow = 2,
        /// <summary>
        /// Logging starts at a certain time
        /// </summary>
        StartAtTime=3,
        /// <summary>
        /// Logging starts when the device temperature drops below a set point
        /// </summary>
        StartAtTempFalling=4,
        /// <summary>
        /// Logging starts when the device temperature rises above a set point
        /// </summary>
        StartAtTempRising=5,
        InTimeDelay = StartOnButtonWithDelay,
        Delay = StartOnButtonWithDelay,
        ManualStart = StartOnButtonWithDelay,
        WhenReset = StartNow,
        Immediately = StartNow,
        Immediate = StartNow,
        AtDateAndTime = StartAtTime,
        SetTime = StartAtTime,
        SpecificTime = StartAtTime,
        SensorValueFalling = StartAtTempFalling,
        FallingTemperature = StartAtTempFalling,
        SensorValueRising = StartAtTempRising,
        RisingTemperature = StartAtTempRising,
        /// <summary>
        /// Names used by the add-in's other loggers; the logger never reports these.
        /// </summary>
        Manual = 6,
        PowerUp = 7,
        ImmediateOrSyncStart = 8,
        FutureRTSync = 9
    }
}
