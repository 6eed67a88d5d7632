// Stand-in for SciChart's SciChart.Charting.ChartModifiers.LegendModifier (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
using System.Windows;
using System.Windows.Controls;
using SciChart.Charting.Model.ChartData;
using SciChart.Charting.Visuals;

namespace SciChart.Charting.ChartModifiers
{
    /// <summary>Gives a legend the series of its surface.</summary>
    public class LegendModifier : ChartModifierBase
    {
        public bool ShowLegend { get; set; }

        public Orientation Orientation { get; set; }

        public bool ShowVisibilityCheckboxes { get; set; }

        public SourceMode GetLegendDataFor { get; set; }

        public LegendPlacement LegendPlacement { get; set; }

        public DataTemplate LegendItemTemplate { get; set; }

        public ChartDataObject LegendData { get; } = new ChartDataObject();
    }
}
