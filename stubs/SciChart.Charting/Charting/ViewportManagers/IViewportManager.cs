// Stand-in for SciChart's SciChart.Charting.ViewportManagers.IViewportManager (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
namespace SciChart.Charting.ViewportManagers
{
    public interface IViewportManager
    {
        void ZoomExtents();
    }
}
