using System.Windows;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using TORLANOR.ThermaDataStudio.FourInputLogger.Interfaces;

namespace TORLANOR.ThermaDataStudio.FourInputLogger.Interfaces
{
    /// <summary>
    /// These redeclarations hide the read-only ILoggerSettings2 members. One public property in the
    /// implementing class satisfies both declarations.
    /// </summary>
    interface IWriteableLoggerSettings2 : IWriteableLoggerSettings, ILoggerSettings2
    {
        /// <summary>
        /// Gets or sets if mulitple logs are enabled.
        /// </summary>
        bool MultipleLogsAllowed { get; set; }

        /// <summary>
        /// Gets or Sets if the sounder is enabled.
        /// </summary>
        bool EnableSounder { get; set; }
    }
}
