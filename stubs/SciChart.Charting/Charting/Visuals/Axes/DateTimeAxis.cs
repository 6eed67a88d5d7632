// Stand-in for SciChart's SciChart.Charting.Visuals.Axes.DateTimeAxis (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
namespace SciChart.Charting.Visuals.Axes
{
    public class DateTimeAxis : AxisBase
    {
    }
}
