// Stand-in for SciChart's SciChart.Charting.Visuals.Axes.AxisBase (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
using System;
using System.Linq;
using System.Windows.Controls;
using SciChart.Charting.Visuals.Events;
using SciChart.Data.Model;

namespace SciChart.Charting.Visuals.Axes
{
    /// <summary>
    /// An axis of a surface: its visible range (raising VisibleRangeChanged) and the range of the
    /// data of the surface's series on it.
    /// </summary>
    public abstract class AxisBase : Control, IAxis
    {
        private IRange visibleRange;

        public string Id { get; set; } = "DefaultAxisId";

        public AxisAlignment AxisAlignment { get; set; }

        public AutoRange AutoRange { get; set; }

        public bool IsStaticAxis { get; set; }

        public string AxisTitle { get; set; }

        public string TextFormatting { get; set; }

        public string CursorTextFormatting { get; set; }

        public double TitleFontSize { get; set; }

        internal SciChartSurface ParentSurface { get; set; }

        public event EventHandler<VisibleRangeChangedEventArgs> VisibleRangeChanged;

        public IRange VisibleRange
        {
            get => visibleRange;
            set
            {
                var old = visibleRange;
                visibleRange = value;
                ParentSurface?.OnVisibleRangeChanged(this, old);
                VisibleRangeChanged?.Invoke(this, new VisibleRangeChangedEventArgs(old, value, false));
            }
        }

        public bool HasValidVisibleRange => visibleRange != null && visibleRange.Min.CompareTo(visibleRange.Max) <= 0;

        public IRange DataRange => ParentSurface?.DataRangeOf(this);

        public IRange GetMaximumRange() => DataRange;
    }
}
