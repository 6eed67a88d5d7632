/*
 * Constant name and version strings; Version feeds the AddIn attribute of the alarm history
 * viewer.
 */
namespace TORLANOR.ThermaDataStudio.AlarmHistory
{
    public static class VersionHolder
    {
        public const string CompanyName = "Contoso Sensors Inc";
        public const string Version = "1.0.16.0";
        public const string Name = "Alarm History window for \"instantaneous\" input types";
    }
}
