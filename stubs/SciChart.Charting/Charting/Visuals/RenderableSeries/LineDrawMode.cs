// Stand-in for SciChart's SciChart.Charting.Visuals.RenderableSeries.LineDrawMode (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
namespace SciChart.Charting.Visuals.RenderableSeries
{
    public enum LineDrawMode
    {
        Gaps,
        ClosedLines
    }
}
