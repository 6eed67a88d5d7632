using TORLANOR.ThermaDataStudio.CommonInterfaces2;

namespace TORLANOR.ThermaDataStudio.FourInputLogger.Interfaces
{
    /// <summary>
    /// Interface for the PCUL46.
    /// Adds support for multiple logs
    /// </summary>
    interface ILoggerSettings2 : ILoggerSettings
    {
        /// <summary>
        /// Returns true if Multiple Logs are supported and allowed to be enabled.
        /// </summary>
        bool MultipleLogsAllowed
        {
            // This is read-only here. IWriteableLoggerSettings2 redeclares it with a setter, and
            // that declaration hides this one.
            get;
        }

        /// <summary>
        /// Returns true if a sounder is available and can be used
        /// </summary>
        bool EnableSounder
        {
            // This is also redeclared with a setter in IWriteableLoggerSettings2.
            get;
        }

    }
}
