// Stand-in for SciChart's SciChart.Charting.Model.ChartSeries.LineRenderableSeriesViewModel (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Data.Numerics;

namespace SciChart.Charting.Model.ChartSeries
{
    public class LineRenderableSeriesViewModel : BaseRenderableSeriesViewModel
    {
        private LineDrawMode drawNaNAs;
        private ResamplingMode resamplingMode;

        public LineDrawMode DrawNaNAs { get => drawNaNAs; set => Set(ref drawNaNAs, value); }

        public ResamplingMode ResamplingMode { get => resamplingMode; set => Set(ref resamplingMode, value); }
    }
}
