using TORLANOR.ThermaDataStudio.Extension.ReadingHandler;

namespace TORLANOR.ThermaDataStudio.Extension.Handlers.Reading
{
    /// <summary>
    /// A reading that has an associated DateTimeOffset.
    /// </summary>
    public class HistoricReading
    {
        /// <summary>
        /// Constructs a HistoricReading object, given the DateTimeOffest.
        /// </summary>
        /// <param name="dateTime">The DateTime.</param>
        /// <param name="reading">The degC temperature reading.</param>
        /// <param name="serial">The serial number for this temperature sensor.</param>
        public HistoricReading(System.DateTimeOffset dateTime, ReadingHandler.Reading reading, SerialKey serial)
        {
            // The constructor only copies its arguments and checks none of them, so a null reading
            // or serial is stored as given. Every property keeps a public setter, so these values
            // can still change after construction.
            this.DateTimeOffset = dateTime;
            this.Reading = reading;
            this.Serial = serial;
        }

        /// <summary>
        /// Gets or sets the DateTimeOffset
        /// </summary>
        public System.DateTimeOffset DateTimeOffset { get; set; }

        /// <summary>
        /// Gets or Sets the temperature reading.
        /// </summary>
        public ReadingHandler.Reading Reading { get; set; }

        /// <summary>
        /// Gets or sets the Part Configuration Reference serial number.
        /// </summary>
        public SerialKey Serial { get; set; }
    }
}
