// Stand-in for SciChart's SciChart.Charting.Visuals.ISciChartSurface (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
using System.Windows.Media.Imaging;
using SciChart.Charting.Visuals.Axes;

namespace SciChart.Charting.Visuals
{
    public interface ISciChartSurface
    {
        IAxis XAxis { get; set; }

        AxisCollection XAxes { get; }

        AxisCollection YAxes { get; }

        ZoomStates ZoomState { get; }

        void InvalidateElement();

        void ZoomExtents();

        BitmapSource ExportToBitmapSource();
    }
}
