using System;
using MSDataSource.AddInViews;

namespace ThermaDataLoggerAddIn
{
    /// <summary>
    /// One downloaded reading handed to the host: the probe (input) it belongs to, the value in °C and its time.
    /// </summary>
    internal class HistoricReading : IHistoricReading
    {
        public HistoricReading(int probeID, decimal reading, DateTime timeOfReading)
        {
            this.probeID = probeID;
            this.reading = reading;
            this.timeOfReading = timeOfReading;
        }

        public int probeID { get; set; }

        public decimal reading { get; set; }

        public DateTime timeOfReading { get; set; }
    }
}
