// Stand-in for SciChart's SciChart.Charting.ChartModifiers.SourceMode (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
namespace SciChart.Charting.ChartModifiers
{
    public enum SourceMode
    {
        AllSeries,
        AllVisibleSeries,
        SelectedSeries,
        UnselectedSeries
    }
}
