using System;
using MSDataSource.AddInViews;

namespace TCLogger
{
    /// <summary>
    /// One downloaded reading handed to the host: the probe it belongs to, its value in °C and
    /// when it was taken.
    /// </summary>
    internal class HistoricReading : IHistoricReading
    {
        public int probeID { get; set; }

        public decimal reading { get; set; }

        public DateTime timeOfReading { get; set; }
    }
}
