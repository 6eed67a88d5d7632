// Stand-in for SciChart's SciChart.Charting.Visuals.LegendPlacement (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
namespace SciChart.Charting.Visuals
{
    public enum LegendPlacement
    {
        Right,
        Left,
        Top,
        Bottom,
        TopRight,
        BottomRight,
        Inside
    }
}
