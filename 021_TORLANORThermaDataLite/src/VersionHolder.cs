/*
 * Holds compile-time constants for the company, product identifier, display name and version
 * string of this logger module.
 */
namespace TORLANOR.ThermaDataLite
{
    public class VersionHolder
    {
        public const string CompanyName = "Northwind Gauges Company";
        public const string Product = "TORLANOR.ThermaDataStudio.Loggers.Lite";
        public const string Name = "ThermaData Lite";
        public const string Version = "1.0.29.0";
    }
}
