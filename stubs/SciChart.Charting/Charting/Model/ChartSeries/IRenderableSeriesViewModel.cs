// Stand-in for SciChart's SciChart.Charting.Model.ChartSeries.IRenderableSeriesViewModel (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
using System.ComponentModel;
using System.Windows.Media;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals.PointMarkers;

namespace SciChart.Charting.Model.ChartSeries
{
    public interface IRenderableSeriesViewModel : INotifyPropertyChanged
    {
        IDataSeries DataSeries { get; set; }

        bool IsSelected { get; set; }

        bool IsVisible { get; set; }

        Color? Stroke { get; set; }

        int StrokeThickness { get; set; }

        double Opacity { get; set; }

        string YAxisId { get; set; }

        string StyleKey { get; set; }

        object Tag { get; set; }

        IPointMarker PointMarker { get; set; }
    }
}
