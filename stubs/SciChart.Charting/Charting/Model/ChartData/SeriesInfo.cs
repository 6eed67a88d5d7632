// Stand-in for SciChart's SciChart.Charting.Model.ChartData.SeriesInfo (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
using System.Windows.Media;
using SciChart.Charting.Visuals.RenderableSeries;

namespace SciChart.Charting.Model.ChartData
{
    /// <summary>What a legend or tooltip shows of one series.</summary>
    public class SeriesInfo
    {
        public SeriesInfo(IRenderableSeries renderableSeries)
        {
            RenderableSeries = renderableSeries;
        }

        public IRenderableSeries RenderableSeries { get; }

        public string SeriesName => RenderableSeries?.DataSeries?.SeriesName;

        public Color Stroke => RenderableSeries?.Stroke ?? Colors.Transparent;

        public bool IsVisible { get => RenderableSeries?.IsVisible ?? false; set { if (RenderableSeries != null) RenderableSeries.IsVisible = value; } }

        public string FormattedYValue { get; set; }
    }
}
