/*
 * Subclasses the battery meter control without adding any behavior, and excludes the subclass from
 * code coverage.
 */
namespace TORLANOR.ThermaDataStudio.FourInputLogger
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class WinFormsBatteryMeter2 : Loggers.BatteryMeter.WinFormsBatteryMeter
    {
        public WinFormsBatteryMeter2()
        {
        }
    }
}
