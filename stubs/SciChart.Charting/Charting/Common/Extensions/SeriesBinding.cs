// Stand-in for SciChart's SciChart.Charting.Common.Extensions.SeriesBinding (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
using System;
using System.Windows.Data;
using System.Windows.Markup;

namespace SciChart.Charting.Common.Extensions
{
    /// <summary>Binds a surface's series to the view model's collection of series view models.</summary>
    public class SeriesBinding : MarkupExtension
    {
        public SeriesBinding(string path)
        {
            Path = path;
        }

        public string Path { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return new Binding(Path).ProvideValue(serviceProvider);
        }
    }
}
