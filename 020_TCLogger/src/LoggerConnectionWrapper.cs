/*
 * Presents an IDeviceAvailableToConnect as an ILoggerConnection, reading each property from the
 * wrapped device on every access.
 */
using TORLANOR.ThermaDataStudio.ThermaDataLogger.CommonInterfaces;

namespace TCLogger
{
    internal class LoggerConnectionWrapper : ILoggerConnection
    {
        private readonly IDeviceAvailableToConnect device;

        public LoggerConnectionWrapper(IDeviceAvailableToConnect device)
        {
            this.device = device;
        }

        /// <summary>
        /// The device's Path serves as the connection ID.
        /// </summary>
        public string ConnectionID
        {
            get { return device.Path; }
        }

        public string DisplayName
        {
            get { return device.DisplayName; }
        }

        public IDeviceAvailableToConnect Device
        {
            get { return device; }
        }
    }
}
