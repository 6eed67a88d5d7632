// Stand-in for SciChart's SciChart.Charting.Visuals.ZoomStates (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
namespace SciChart.Charting.Visuals
{
    public enum ZoomStates
    {
        UserZooming,
        AtExtents
    }
}
