// Stand-in for SciChart's SciChart.Charting.Visuals.Axes.IAxis (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
using SciChart.Data.Model;

namespace SciChart.Charting.Visuals.Axes
{
    public interface IAxis
    {
        string Id { get; set; }

        AxisAlignment AxisAlignment { get; set; }

        IRange VisibleRange { get; set; }

        IRange DataRange { get; }

        bool HasValidVisibleRange { get; }

        bool IsStaticAxis { get; set; }

        double ActualWidth { get; }

        IRange GetMaximumRange();
    }
}
