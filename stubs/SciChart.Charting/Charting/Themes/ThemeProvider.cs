// Stand-in for SciChart's SciChart.Charting.Themes.ThemeProvider (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
using System.Windows;
using System.Windows.Media;

namespace SciChart.Charting.Themes
{
    /// <summary>A theme's brushes, read from its resource dictionary.</summary>
    public class ThemeProvider : IThemeProvider
    {
        private readonly ResourceDictionary resources;

        public ThemeProvider(ResourceDictionary resources)
        {
            this.resources = resources;
        }

        public Brush SciChartBackground => resources?["SciChartBackground"] as Brush;
    }
}
