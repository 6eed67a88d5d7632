// Stand-in for SciChart's SciChart.Charting.Model.ChartData.ChartDataObject (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
using System.Collections.ObjectModel;

namespace SciChart.Charting.Model.ChartData
{
    /// <summary>The series a legend lists.</summary>
    public class ChartDataObject
    {
        public ObservableCollection<SeriesInfo> SeriesInfo { get; } = new ObservableCollection<SeriesInfo>();
    }
}
