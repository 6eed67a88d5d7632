// Stand-in for SciChart's SciChart.Charting.Visuals.PointMarkers.BasePointMarker (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SciChart.Charting.Visuals.PointMarkers
{
    /// <summary>The mark drawn at each point of a series.</summary>
    public abstract class BasePointMarker : Control, IPointMarker
    {
        public static readonly DependencyProperty FillProperty = DependencyProperty.Register(nameof(Fill), typeof(Color), typeof(BasePointMarker));

        public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register(nameof(Stroke), typeof(Color), typeof(BasePointMarker));

        public Color Fill
        {
            get => (Color)GetValue(FillProperty);
            set => SetValue(FillProperty, value);
        }

        public Color Stroke
        {
            get => (Color)GetValue(StrokeProperty);
            set => SetValue(StrokeProperty, value);
        }

        public double StrokeThickness { get; set; } = 1;
    }
}
