// Stand-in for SciChart's SciChart.Charting.Visuals.PointMarkers.EllipsePointMarker (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
namespace SciChart.Charting.Visuals.PointMarkers
{
    public class EllipsePointMarker : BasePointMarker
    {
    }
}
