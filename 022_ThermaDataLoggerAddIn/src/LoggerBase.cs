namespace ThermaDataLoggerAddIn
{
    /// <summary>
    /// Base class for loggers in the ThermaData Logger
    /// </summary>
    public class LoggerBase
    {
        /// <summary>
        /// Logger is not set here and stays null until a caller assigns it.
        /// </summary>
        public LoggerBase(string portName, ReadingFormat readingFormat)
        {
            // PortName and ReadingFormat can only be set here, so they stay fixed for the life of
            // the object.
            this.PortName = portName;
            this.ReadingFormat = readingFormat;
        }

        /// <summary>
        /// Interface for style-specific functions
        /// </summary>
        public ILogger Logger { get; set; }

        /// <summary>
        /// Stores the port name in XML. The SerialPort will not serialize into XML because
        /// the default constructor is private. Fortunately we only need to store the PortName
        /// property of the SerialPort.
        /// </summary>
        public string PortName { get; private set; }

        /// <summary>
        /// Readings display units
        /// </summary>
        public ReadingFormat ReadingFormat { get; private set; }
    }
}
