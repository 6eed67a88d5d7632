// Stand-in for SciChart's SciChart.Charting.Visuals.PointMarkers.IPointMarker (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
using System.Windows.Media;

namespace SciChart.Charting.Visuals.PointMarkers
{
    public interface IPointMarker
    {
        Color Fill { get; set; }

        Color Stroke { get; set; }
    }
}
