// Stand-in for SciChart's SciChart.Charting.Visuals.SciChartLegend (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
using System.Windows;
using System.Windows.Controls;
using SciChart.Charting.Model.ChartData;

namespace SciChart.Charting.Visuals
{
    /// <summary>Lists the series of a LegendModifier's data.</summary>
    public class SciChartLegend : ItemsControl
    {
        public static readonly DependencyProperty LegendDataProperty = DependencyProperty.Register(nameof(LegendData), typeof(ChartDataObject), typeof(SciChartLegend),
            new PropertyMetadata(null, (d, e) => ((SciChartLegend)d).ItemsSource = (e.NewValue as ChartDataObject)?.SeriesInfo));

        public ChartDataObject LegendData
        {
            get => (ChartDataObject)GetValue(LegendDataProperty);
            set => SetValue(LegendDataProperty, value);
        }

        public bool ShowVisibilityCheckboxes { get; set; }
    }
}
