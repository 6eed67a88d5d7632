// Stand-in for SciChart's SciChart.Charting.Visuals.RenderableSeries.BaseRenderableSeries (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals.PointMarkers;

namespace SciChart.Charting.Visuals.RenderableSeries
{
    /// <summary>A drawn series (017 styles it and reads it back from legend and tooltip items).</summary>
    public abstract class BaseRenderableSeries : ContentControl, IRenderableSeries
    {
        public IDataSeries DataSeries { get; set; }

        public bool IsSelected { get; set; }

        public Color Stroke { get; set; }

        bool IRenderableSeries.IsVisible
        {
            get => Visibility == Visibility.Visible;
            set => Visibility = value ? Visibility.Visible : Visibility.Collapsed;
        }

        public int StrokeThickness { get; set; } = 1;

        public string YAxisId { get; set; } = "DefaultAxisId";

        public IPointMarker PointMarker { get; set; }
    }
}
