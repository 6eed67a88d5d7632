using System.Collections.Generic;
using TORLANOR.ThermaDataStudio.ThermaDataLogger.CommonInterfaces;

namespace TORLANOR.ThermaDataStudio.FourInputLogger.Interfaces
{
    /// <summary>
    /// Interface to provide a list of connected logger instruments
    /// </summary>
    interface IProvideConnectedLoggerCount
    {
        /// <summary>
        /// A list of ILoggerConnection instruments that were connected
        /// </summary>
        IList<ILoggerConnection> ConnectedLoggers { get; }
    }
}
