// Stand-in for SciChart's SciChart.Charting.Visuals.Axes.AutoRange (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
namespace SciChart.Charting.Visuals.Axes
{
    public enum AutoRange
    {
        Once,
        Always,
        Never
    }
}
