// Stand-in for SciChart's SciChart.Charting.Visuals.Axes.AxisCollection (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
using System.Collections.ObjectModel;

namespace SciChart.Charting.Visuals.Axes
{
    public class AxisCollection : ObservableCollection<IAxis>
    {
    }
}
