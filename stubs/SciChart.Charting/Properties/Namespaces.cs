// Stand-in for SciChart namespaces that 017 imports but uses no type of: one public type each, so the imports compile.
namespace SciChart.Charting.Numerics.TickProviders
{
    public static class NamespaceDoc
    {
    }
}

namespace SciChart.Charting.Visuals.RenderableSeries.Calculations
{
    public static class NamespaceDoc
    {
    }
}

namespace SciChart.Core.Framework
{
    public static class NamespaceDoc
    {
    }
}

namespace SciChart.Drawing.Common
{
    public static class NamespaceDoc
    {
    }
}
