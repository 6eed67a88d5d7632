/*
 * Declares the display name and identifier of a logger connection.
 */
using TORLANOR.ThermaDataStudio.Extension.Utils.Logger;

namespace TORLANOR.ThermaDataStudio.Extension.Interfaces.Logger
{
    public interface ILoggerConnection
    {
        string DisplayName { get; }
        string ConnectionID { get; }
    }
}
