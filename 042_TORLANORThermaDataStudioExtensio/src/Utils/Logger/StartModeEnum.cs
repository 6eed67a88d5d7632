/*
 * Lists the ways a logger log can begin: by button with a delay, at once, at a set time, or when a
 * sensor's temperature passes a limit.
 */
namespace TORLANOR.ThermaDataStudio.Extension.Utils.Logger
{
    public enum StartModeEnum
    {
        Unknown,
        StartOnButtonWithDelay,
        StartNow,
        StartAtTime,
        /// <summary>
        /// Below and above come in pairs for each of eight sensors, so for sensor n below is 2n+2
        /// and above is 2n+3; sensor eight gives 18 and 19.
        /// </summary>
        StartWhenGoesBelowTemperatureSensorOne,
        StartWhenGoesAboveTemperatureSensorOne,
        StartWhenGoesBelowTemperatureSensorTwo,
        StartWhenGoesAboveTemperatureSensorTwo,
        StartWhenGoesBelowTemperatureSensorThree,
        StartWhenGoesAboveTemperatureSensorThree,
        StartWhenGoesBelowTemperatureSensorFour,
        StartWhenGoesAboveTemperatureSensorFour,
        StartWhenGoesBelowTemperatureSensorFive,
        StartWhenGoesAboveTemperatureSensorFive,
        StartWhenGoesBelowTemperatureSensorSix,
        StartWhenGoesAboveTemperatureSensorSix,
        StartWhenGoesBelowTemperatureSensorSeven,
        StartWhenGoesAboveTemperatureSensorSeven,
        StartWhenGoesBelowTemperatureSensorEight,
        StartWhenGoesAboveTemperatureSensorEight,
    }
}
