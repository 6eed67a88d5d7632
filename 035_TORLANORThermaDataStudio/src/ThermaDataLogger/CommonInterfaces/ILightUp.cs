namespace TORLANOR.ThermaDataStudio.ThermaDataLogger.CommonInterfaces
{
    /// <summary>
    /// Which logger commands are enabled now; read again whenever the buttons are shown.
    /// </summary>
    public interface ILightUp
    {
        bool CurrentTemperature { get; }

        bool Start { get; }

        bool Stop { get; }

        bool LoggerSettings { get; }

        bool ReadingTrim { get; }

        bool FactoryReset { get; }

        bool InitialiseExisting { get; }

        bool InitialiseDefaults { get; }

        bool InitialiseAndStart { get; }

        bool DownloadLogger { get; }

        bool Status { get; }
    }
}
