// Stand-in for SciChart's SciChart.Charting.ChartModifiers.IChartModifier (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
namespace SciChart.Charting.ChartModifiers
{
    public interface IChartModifier
    {
        bool IsEnabled { get; }
    }
}
