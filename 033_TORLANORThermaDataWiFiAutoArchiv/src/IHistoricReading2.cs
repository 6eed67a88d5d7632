using MSDataSource.AddInViews;
using TORLANOR.WifiLogger.Types;

namespace TORLANOR.ThermaDataWiFi.AutoArchiving.Common
{
    /// <summary>
    /// A reading that also keeps its value in the units it was stored in.
    /// </summary>
    public interface IHistoricReading2 : IHistoricReading
    {
        decimal readingNative { get; set; }
        TemperatureReadingType Units { get; set; }
    }
}
