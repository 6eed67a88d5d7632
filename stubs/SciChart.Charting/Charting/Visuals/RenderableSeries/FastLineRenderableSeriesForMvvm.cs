// Stand-in for SciChart's SciChart.Charting.Visuals.RenderableSeries.FastLineRenderableSeriesForMvvm (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
namespace SciChart.Charting.Visuals.RenderableSeries
{
    /// <summary>The line series made for a LineRenderableSeriesViewModel.</summary>
    public class FastLineRenderableSeriesForMvvm : FastLineRenderableSeries
    {
    }
}
