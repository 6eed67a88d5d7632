// Stand-in for SciChart's SciChart.Charting.Model.ChartData.XySeriesInfo (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
using SciChart.Charting.Visuals.RenderableSeries;

namespace SciChart.Charting.Model.ChartData
{
    public class XySeriesInfo : SeriesInfo
    {
        public XySeriesInfo(IRenderableSeries renderableSeries) : base(renderableSeries)
        {
        }
    }
}
