// Stand-in for SciChart's SciChart.Core.Cpp.Interop.IntVector (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
namespace SciChart.Core.Cpp.Interop
{
    /// <summary>017 only names this type (to load the assembly early).</summary>
    public class IntVector
    {
    }
}
