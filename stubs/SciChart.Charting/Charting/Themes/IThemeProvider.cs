// Stand-in for SciChart's SciChart.Charting.Themes.IThemeProvider (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
using System.Windows.Media;

namespace SciChart.Charting.Themes
{
    public interface IThemeProvider
    {
        Brush SciChartBackground { get; }
    }
}
