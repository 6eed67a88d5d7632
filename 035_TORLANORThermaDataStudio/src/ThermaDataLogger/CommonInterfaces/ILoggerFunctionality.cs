/*
 * Each of the ten commands takes the target logger's ILoggerConnection and returns void, so any
 * outcome has to reach the caller by some means other than a return value.
 */
namespace TORLANOR.ThermaDataStudio.ThermaDataLogger.CommonInterfaces
{
    /// <summary>
    /// The logger commands an add-in runs on one of its connected loggers.
    /// </summary>
    public interface ILoggerFunctionality
    {
        void StartLogger(ILoggerConnection connection);

        void StopLogger(ILoggerConnection connection);

        void LoggerSettings(ILoggerConnection connection);

        void ReadingTrim(ILoggerConnection connection);

        void FactoryReset(ILoggerConnection connection);

        void InitialiseExisting(ILoggerConnection connection);

        void InitialiseDefaults(ILoggerConnection connection);

        void InitialiseAndStart(ILoggerConnection connection);

        void DownloadLogger(ILoggerConnection connection);

        /// <summary>
        /// Every ILightUp flag except CurrentTemperature has a command here: GetStatus matches
        /// Status, and the rest share the flag's name.
        /// </summary>
        void GetStatus(ILoggerConnection connection);
    }
}
