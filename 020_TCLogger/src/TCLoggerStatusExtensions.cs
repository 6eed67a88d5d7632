using TORLANOR.ThermaDataLogger.Thermocouple;

namespace TCLogger
{
    /// <summary>
    /// Which requests a logger accepts in each status (0x0_ waiting, 0x10 logging, 0x2_ stopped).
    /// </summary>
    internal static class TCLoggerStatusExtensions
    {
        /// <summary>
        /// A logger waiting to be started can be started.
        /// </summary>
        internal static bool IsStartable(this TCLoggerStatus value)
        {
            return value == TCLoggerStatus.WaitToStart_Manual
                || value == TCLoggerStatus.WaitToStart_Delayed
                || value == TCLoggerStatus.WaitToStart_Timed;
        }

        /// <summary>
        /// A logger that is logging, or armed to start by itself, can be stopped.
        /// </summary>
        internal static bool IsStoppable(this TCLoggerStatus value)
        {
            return value == TCLoggerStatus.Logging
                || value == TCLoggerStatus.WaitToStart_Delayed
                || value == TCLoggerStatus.WaitToStart_Timed;
        }

        /// <summary>
        /// Any logger that reports a known status can be reset.
        /// </summary>
        internal static bool IsResettable(this TCLoggerStatus value)
        {
            return value != TCLoggerStatus.Unknown;
        }
    }
}
