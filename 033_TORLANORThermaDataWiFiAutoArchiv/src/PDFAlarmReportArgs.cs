using System;
using System.Collections.Generic;
using TORLANOR.WifiLogger.Types;

namespace TORLANOR.ThermaDataWiFi.AutoArchiving.Common
{
    /// <summary>
    /// An alarm report: the readings in alarm with the settings and group of each sensor, keyed by
    /// the sensor's archive id.
    /// </summary>
    public class PDFAlarmReportArgs
    {
        public List<Tuple<int, SensorSettings>> sensorSettings;
        public string finalFileName;
        public List<HistoricReading> pairValue;
        public string filterString;
        public TemperatureReadingType temperaturesAs;
        public Dictionary<int, string> Stores;
    }
}
