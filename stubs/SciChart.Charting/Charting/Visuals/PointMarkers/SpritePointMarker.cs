// Stand-in for SciChart's SciChart.Charting.Visuals.PointMarkers.SpritePointMarker (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
namespace SciChart.Charting.Visuals.PointMarkers
{
    public class SpritePointMarker : BasePointMarker
    {
    }
}
