// Stand-in for SciChart's SciChart.Charting.ViewportManagers.DefaultViewportManager (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
using SciChart.Charting.Services;
using SciChart.Charting.Visuals.Axes;
using SciChart.Data.Model;

namespace SciChart.Charting.ViewportManagers
{
    /// <summary>
    /// A static axis keeps its range; an axis whose AutoRange is Always follows its data; any other
    /// keeps its range once it has one.
    /// </summary>
    public class DefaultViewportManager : ViewportManagerBase
    {
        protected override IRange OnCalculateNewXRange(IAxis xAxis) => NewRange(xAxis);

        protected override IRange OnCalculateNewYRange(IAxis yAxis, RenderPassInfo renderPassInfo) => NewRange(yAxis);

        private static IRange NewRange(IAxis axis)
        {
            if (axis.IsStaticAxis && axis.VisibleRange != null)
                return axis.VisibleRange;
            if ((axis as AxisBase)?.AutoRange == AutoRange.Always || !axis.HasValidVisibleRange)
                return axis.DataRange ?? axis.VisibleRange;
            return axis.VisibleRange;
        }
    }
}
