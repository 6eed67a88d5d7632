/*
 * Holds the module's company, product, name and version strings as constants, which referencing
 * assemblies copy in at compile time.
 */
namespace TORLANOR.StainlessSteelPro
{
    public class VersionHolder
    {
        public const string CompanyName = "Northwind Sensors Co";

        public const string Product = "TORLANOR.ThermaDataStudio.Loggers.StainlessSteelPro";

        public const string Name = "Stainless Steel Pro";

        public const string Version = "1.0.41.0";
    }
}
