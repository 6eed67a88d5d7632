// Stand-in for SciChart's SciChart.Charting.ViewportManagers.ViewportManagerBase (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
using SciChart.Charting.Services;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.Axes;
using SciChart.Data.Model;

namespace SciChart.Charting.ViewportManagers
{
    /// <summary>Decides the visible ranges a surface's axes get when it is redrawn.</summary>
    public abstract class ViewportManagerBase : IViewportManager
    {
        protected ISciChartSurface SciChartSurface { get; private set; }

        public void AttachSciChartSurface(ISciChartSurface surface)
        {
            SciChartSurface = surface;
        }

        public void ZoomExtents()
        {
            SciChartSurface?.ZoomExtents();
        }

        internal IRange CalculateNewXRange(IAxis xAxis) => OnCalculateNewXRange(xAxis);

        internal IRange CalculateNewYRange(IAxis yAxis) => OnCalculateNewYRange(yAxis, new RenderPassInfo());

        protected abstract IRange OnCalculateNewXRange(IAxis xAxis);

        protected abstract IRange OnCalculateNewYRange(IAxis yAxis, RenderPassInfo renderPassInfo);
    }
}
