using TORLANOR.ThermaDataStudio.Extension.ReadingHandler;
using System;

namespace TORLANOR.ThermaDataStudio.Extension.Handlers.Reading
{
    /// <summary>
    /// Represents a temperature reading trim.
    /// The value is in degrees celsius.
    /// </summary>
    public class ReadingTrim
    {
        /// <summary>
        /// Initializes a new instance of the ReadingTrim class.
        /// </summary>
        /// <param name="value">The trim in degrees celsius.</param>
        /// <param name="dateSet">The date this trim was set.</param>
        public ReadingTrim(ReadingOffset value, DateTimeOffset dateSet)
        {
            // No range or null check is done here. The value is stored as given in degrees
            // Celsius, and DateSet records when it was applied.
            Value = value;
            DateSet = dateSet;
        }

        /// <summary>
        /// Gets or sets the trim in degrees celsius.
        /// </summary>
        public ReadingOffset Value { get; set; }

        /// <summary>
        /// Gets or sets the date this was set.
        /// </summary>
        public DateTimeOffset DateSet { get; set; }
    }
}
