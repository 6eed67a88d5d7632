#region Using Directives

using TORLANOR.ThermaDataStudio.Logging;

#endregion


namespace TORLANOR.ThermaDataLogger.Thermocouple
{
    /// <summary>
    /// Provides a singleton which acts as a logging manager.   Provides the error logger
    /// </summary>
    public static class LogManager
    {
        /// <summary>
        /// Starts with no logger, so callers must check ErrorLogger for null before use.
        /// </summary>
        static LogManager()
        {
            ErrorLogger = null;
        }

        /// <summary>
        /// The logger used for errors; null until one is assigned
        /// </summary>
        public static IDiagnosticsLogger ErrorLogger { get; set; }
    }
}
