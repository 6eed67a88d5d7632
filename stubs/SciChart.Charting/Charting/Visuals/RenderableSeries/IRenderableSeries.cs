// Stand-in for SciChart's SciChart.Charting.Visuals.RenderableSeries.IRenderableSeries (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
using System.Windows.Media;
using SciChart.Charting.Model.DataSeries;

namespace SciChart.Charting.Visuals.RenderableSeries
{
    public interface IRenderableSeries
    {
        IDataSeries DataSeries { get; set; }

        bool IsSelected { get; set; }

        bool IsVisible { get; set; }

        Color Stroke { get; set; }

        string YAxisId { get; set; }
    }
}
