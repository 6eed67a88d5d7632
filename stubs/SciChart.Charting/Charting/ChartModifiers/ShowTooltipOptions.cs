// Stand-in for SciChart's SciChart.Charting.ChartModifiers.ShowTooltipOptions (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
namespace SciChart.Charting.ChartModifiers
{
    public enum ShowTooltipOptions
    {
        Always,
        MouseHover,
        MouseOver,
        Never
    }
}
