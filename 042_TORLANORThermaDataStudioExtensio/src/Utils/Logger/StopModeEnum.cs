/*
 * Lists the ways a logger log can end: by hand, when memory is full, at a time, after a count of
 * readings, by button, or when a sensor passes a limit.
 */
namespace TORLANOR.ThermaDataStudio.Extension.Utils.Logger
{
    public enum StopModeEnum
    {
        Unknown,
        Manual,
        StopWhenFull,
        StopAtTime,
        StopAtXReadings,
        StopOnButton,
        /// <summary>
        /// Below is 2n+4 and above is 2n+5 for sensor n, so sensor eight gives 20 and 21.
        /// </summary>
        StopWhenGoesBelowTemperatureSensorOne,
        StopWhenGoesAboveTemperatureSensorOne,
        StopWhenGoesBelowTemperatureSensorTwo,
        StopWhenGoesAboveTemperatureSensorTwo,
        StopWhenGoesBelowTemperatureSensorThree,
        StopWhenGoesAboveTemperatureSensorThree,
        StopWhenGoesBelowTemperatureSensorFour,
        StopWhenGoesAboveTemperatureSensorFour,
        StopWhenGoesBelowTemperatureSensorFive,
        StopWhenGoesAboveTemperatureSensorFive,
        StopWhenGoesBelowTemperatureSensorSix,
        StopWhenGoesAboveTemperatureSensorSix,
        StopWhenGoesBelowTemperatureSensorSeven,
        StopWhenGoesAboveTemperatureSensorSeven,
        StopWhenGoesBelowTemperatureSensorEight,
        StopWhenGoesAboveTemperatureSensorEight,
        /// <summary>
        /// These three combined modes follow at 22, 23 and 24.
        /// </summary>
        StopWhenFullOrWhenButtonPressed,
        StopAtTimeOrWhenButtonPressed,
        StopAtXReadingsOrWhenButtonPressed
    }
}
