// Stand-in for SciChart's SciChart.Core.DynamicDllLoader (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
namespace SciChart.Core
{
    /// <summary>017 only names this type (to load the assembly early).</summary>
    public static class DynamicDllLoader
    {
    }
}
