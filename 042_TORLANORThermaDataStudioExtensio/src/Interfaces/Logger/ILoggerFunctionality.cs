/*
 * Lists the commands that can be sent to a logger, from start and stop through settings, trimming,
 * reset, initialisation, download, status and current temperature. Each method takes the
 * ILoggerConnection that picks the target device, and none returns a value.
 */
using TORLANOR.ThermaDataStudio.Extension.Utils.Logger;

namespace TORLANOR.ThermaDataStudio.Extension.Interfaces.Logger
{
    public interface ILoggerFunctionality
    {
        void StartLogger(ILoggerConnection connection);

        void StopLogger(ILoggerConnection connection);

        /// <summary>
        /// Pairs a connection with a full ILoggerSettings set rather than single fields.
        /// </summary>
        void LoggerSettings(ILoggerConnection connection, ILoggerSettings settings);

        void ReadingTrim(ILoggerConnection connection);

        void FactoryReset(ILoggerConnection connection);

        void InitialiseExisting(ILoggerConnection connection);
        void InitialiseDefaults(ILoggerConnection connection);
        void InitialiseAndStart(ILoggerConnection connection);
        void DownloadLogger(ILoggerConnection connection);

        void GetStatus(ILoggerConnection connection);

        void GetCurrentTemperature(ILoggerConnection connection);
    }
}
