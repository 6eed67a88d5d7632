using System;
using TORLANOR.WifiLogger.Types;

namespace TORLANOR.ThermaDataWiFi.AutoArchiving.Common
{
    /// <summary>
    /// Plain copy of a reading handed to the PDF agent.
    /// </summary>
    public class HistoricReading : IHistoricReading2
    {
        public int probeID { get; set; }
        public decimal reading { get; set; }
        public decimal readingNative { get; set; }
        public DateTime timeOfReading { get; set; }
        public TemperatureReadingType Units { get; set; }
    }
}
