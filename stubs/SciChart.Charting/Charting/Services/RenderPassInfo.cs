// Stand-in for SciChart's SciChart.Charting.Services.RenderPassInfo (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
namespace SciChart.Charting.Services
{
    /// <summary>What one drawing pass of a surface works with.</summary>
    public struct RenderPassInfo
    {
    }
}
