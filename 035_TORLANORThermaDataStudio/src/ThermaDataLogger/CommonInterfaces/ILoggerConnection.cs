namespace TORLANOR.ThermaDataStudio.ThermaDataLogger.CommonInterfaces
{
    /// <summary>
    /// A connected logger, passed to every ILoggerFunctionality call.
    /// </summary>
    public interface ILoggerConnection
    {
        string DisplayName { get; }

        string ConnectionID { get; }
    }
}
