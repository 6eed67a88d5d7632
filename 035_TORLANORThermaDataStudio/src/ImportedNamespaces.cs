// Namespaces the add-ins import and from which they use no type; no part holds them. A namespace
// needs one public type to be imported from another assembly, so each gets an empty NamespaceDoc.

namespace TORLANOR.ThermaDataStudio.CommonInterfaces
{
    /// <summary>Imported by 006, 013, 020, 021 and 022.</summary>
    public static class NamespaceDoc
    {
    }
}

namespace TORLANOR.ThermaDataStudio.CommonInterfaces.Extensions.Utilities
{
    /// <summary>Imported by 021.</summary>
    public static class NamespaceDoc
    {
    }
}

namespace TORLANOR.ThermaDataStudio.CommonInterfaces1
{
    /// <summary>Imported by 021.</summary>
    public static class NamespaceDoc
    {
    }
}

namespace TORLANOR.ThermaDataStudio.CommonInterfaces2.Extensions
{
    /// <summary>Imported by 019.</summary>
    public static class NamespaceDoc
    {
    }
}

namespace TORLANOR.ThermaDataStudio.QualityChecking
{
    /// <summary>Imported by 021.</summary>
    public static class NamespaceDoc
    {
    }
}

namespace TORLANOR.ThermaDataStudio.Reporting
{
    /// <summary>Imported by 021.</summary>
    public static class NamespaceDoc
    {
    }
}

namespace TORLANOR.ThermaDataStudio.Logging.CommonInterface.DataFrames
{
    /// <summary>Imported by 021.</summary>
    public static class NamespaceDoc
    {
    }
}

namespace TORLANOR.ThermaDataStudio.Extension_Support
{
    /// <summary>Imported by 005, 009 and 010.</summary>
    public static class NamespaceDoc
    {
    }
}

namespace TORLANOR.ThermaDataStudio.Version_Control
{
    /// <summary>Imported by 010.</summary>
    public static class NamespaceDoc
    {
    }
}

namespace TORLANOR.ThermaDataViewer.SQLiteDataStore
{
    /// <summary>Imported by 021.</summary>
    public static class NamespaceDoc
    {
    }
}

namespace TORLANOR.ThermaDataLoggerEnumTypes
{
    /// <summary>Imported by 021.</summary>
    public static class NamespaceDoc
    {
    }
}

namespace TORLANOR.ThermaDataLoggerConfiguration
{
    /// <summary>Imported by 022.</summary>
    public static class NamespaceDoc
    {
    }
}

namespace TORLANOR.SimpleTherma.Common.Information
{
    /// <summary>Imported by 006.</summary>
    public static class NamespaceDoc
    {
    }
}

namespace TORLANOR.Watchdog
{
    /// <summary>Imported by 021.</summary>
    public static class NamespaceDoc
    {
    }
}

namespace Help.ThermaDataLite
{
    /// <summary>Imported by 021.</summary>
    public static class NamespaceDoc
    {
    }
}

namespace MSDataSource.AddInLoader
{
    /// <summary>Imported by 021.</summary>
    public static class NamespaceDoc
    {
    }
}

namespace MSDataSource.AddInViews.AddInClasses
{
    /// <summary>Imported by 021.</summary>
    public static class NamespaceDoc
    {
    }
}

namespace MSDataSource.AddInViews.Extensions
{
    /// <summary>Imported by 013.</summary>
    public static class NamespaceDoc
    {
    }
}

namespace TORLANOR.ThermaDataStudio.ThermaDataLogger.CommonInterfaces.UserInterface.ContainerContents.AddIn.ButtonsAndCommands
{
    /// <summary>Imported by 019 and 021 for UIButton, which is 005's UiButton.</summary>
    public static class NamespaceDoc
    {
    }
}
