using System.Collections.Generic;

namespace TORLANOR.ThermaDataStudio.ThermaDataLogger.CommonInterfaces
{
    /// <summary>
    /// An add-in that lists its connected loggers and which logger commands are available.
    /// </summary>
    public interface IProvideLoggers
    {
        IList<ILoggerConnection> ConnectedLoggers { get; }

        ILightUp LightUpButtons { get; }
    }
}
