using MSDataViewer.AddInViews.Standard;

namespace TORLANOR.ThermaDataStudio.Standard
{
    /// <summary>
    /// A probe's signal strength and battery level, when known, and whether its limits are off.
    /// </summary>
    public interface IProbeInformation2 : IProbeInformation
    {
        int? SignalStrength { get; }
        int? BatteryLevel { get; }
        bool HighLimitDisabled { get; }
        bool LowLimitDisabled { get; }
    }
}
