/*
 * Extends ILoggerConnection with read-only capability flags for a connection: reading the current
 * temperature, starting, stopping, changing settings or reading trim, factory reset, the three
 * initialise variants, downloading and getting status, each reported as a bool.
 */
using TORLANOR.ThermaDataStudio.ThermaDataLogger.CommonInterfaces;

namespace TORLANOR.ThermaDataStudio.CommonInterfaces2
{
	/// <summary>
	/// Interface class for logger connections
	/// </summary>
	public interface ILoggerConnection2 : ILoggerConnection
	{
		bool CanGetCurrentTemperature
		{
			get;
		}

		bool CanStart
		{
			get;
		}

		bool CanStop
		{
			get;
		}

		bool CanSetLoggerSettings
        {
			get;
		}

        bool CanSetReadingTrim
        {
            get;
        }

        bool CanFactoryReset
		{
			get;
		}

		bool CanInitialiseExisting
        {
			get;
		}

		bool CanInitialiseDefaults
        {
			get;
		}

		bool CanInitialiseAndStart
        {
			get;
		}

		bool CanDownloadLogger
		{
			get;
		}

		bool CanGetStatus
        {
            get;
        }
	}
}
