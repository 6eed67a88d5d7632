// Stand-in for SciChart's SciChart.Charting.Visuals.SciChartSurface (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SciChart.Charting.ChartModifiers;
using SciChart.Charting.HistoryManagers;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.ViewportManagers;
using SciChart.Charting.Visuals.Annotations;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Data.Model;

namespace SciChart.Charting.Visuals
{
    /// <summary>
    /// The chart: its axes, annotations, modifiers and series. Drawing is left out; the ranges,
    /// zoom and export work on what it holds.
    /// </summary>
    public class SciChartSurface : Control, ISciChartSurface
    {
        public static readonly DependencyProperty RenderableSeriesProperty = DependencyProperty.Register(nameof(RenderableSeries), typeof(IEnumerable), typeof(SciChartSurface));

        private IChartModifier chartModifier;
        private IZoomHistoryManager zoomHistoryManager;
        private IViewportManager viewportManager;
        private bool zooming;
        private int suspended;

        public SciChartSurface()
        {
            XAxes.CollectionChanged += AxesChanged;
            YAxes.CollectionChanged += AxesChanged;
        }

        /// <summary>SciChart's licence call: the stand-in needs and checks no key.</summary>
        public static void SetRuntimeLicenseKey(string key)
        {
        }

        public IEnumerable RenderableSeries
        {
            get => (IEnumerable)GetValue(RenderableSeriesProperty);
            set => SetValue(RenderableSeriesProperty, value);
        }

        public AxisCollection XAxes { get; } = new AxisCollection();

        public AxisCollection YAxes { get; } = new AxisCollection();

        public IAxis XAxis
        {
            get => XAxes.FirstOrDefault();
            set
            {
                XAxes.Clear();
                XAxes.Add(value);
            }
        }

        public IAxis YAxis
        {
            get => YAxes.FirstOrDefault();
            set
            {
                YAxes.Clear();
                YAxes.Add(value);
            }
        }

        public AnnotationCollection Annotations { get; } = new AnnotationCollection();

        public string ChartTitle { get; set; }

        /// <summary>Holds redrawing back until the returned object is disposed, then redraws once.</summary>
        public IDisposable SuspendUpdates()
        {
            return new UpdateSuspender(this);
        }

        private sealed class UpdateSuspender : IDisposable
        {
            private readonly SciChartSurface surface;

            public UpdateSuspender(SciChartSurface surface)
            {
                this.surface = surface;
                surface.suspended++;
            }

            public void Dispose()
            {
                if (--surface.suspended == 0)
                    surface.InvalidateElement();
            }
        }

        public IChartModifier ChartModifier
        {
            get => chartModifier;
            set
            {
                chartModifier = value;
                if (value is ChartModifierBase modifier)
                    modifier.ParentSurface = this;
            }
        }

        public IZoomHistoryManager ZoomHistoryManager
        {
            get => zoomHistoryManager;
            set
            {
                zoomHistoryManager = value;
                if (value != null)
                    value.ParentSurface = this;
            }
        }

        public IViewportManager ViewportManager
        {
            get => viewportManager;
            set
            {
                viewportManager = value;
                (value as ViewportManagerBase)?.AttachSciChartSurface(this);
            }
        }

        public ZoomStates ZoomState { get; private set; } = ZoomStates.AtExtents;

        private void AxesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (var axis in (e.NewItems ?? new ArrayList()).OfType<AxisBase>())
                axis.ParentSurface = this;
        }

        /// <summary>The data series drawn against an axis (X: all of them; Y: those with that axis id).</summary>
        private IEnumerable<IDataSeries> SeriesOn(IAxis axis)
        {
            foreach (var item in RenderableSeries ?? new object[0])
            {
                IDataSeries data = null;
                string yAxisId = null;
                if (item is IRenderableSeriesViewModel viewModel && viewModel.IsVisible)
                {
                    data = viewModel.DataSeries;
                    yAxisId = viewModel.YAxisId;
                }
                else if (item is IRenderableSeries series)
                {
                    data = series.DataSeries;
                    yAxisId = series.YAxisId;
                }
                if (data != null && (XAxes.Contains(axis) || yAxisId == axis.Id))
                    yield return data;
            }
        }

        internal IRange DataRangeOf(IAxis axis)
        {
            var ranges = SeriesOn(axis).Select(s => XAxes.Contains(axis) ? s.XRange : s.YRange).Where(r => r != null).ToList();
            if (ranges.Count == 0)
                return null;
            if (ranges[0] is DateRange)
                return new DateRange(ranges.Min(r => (DateTime)r.Min), ranges.Max(r => (DateTime)r.Max));
            return new DoubleRange(ranges.Min(r => Convert.ToDouble(r.Min)), ranges.Max(r => Convert.ToDouble(r.Max)));
        }

        internal void OnVisibleRangeChanged(AxisBase axis, IRange old)
        {
            if (!zooming)
            {
                ZoomState = ZoomStates.UserZooming;
                (zoomHistoryManager as ZoomHistoryManager)?.Record(axis, old);
            }
        }

        /// <summary>Every axis shows all its data.</summary>
        public void ZoomExtents()
        {
            zooming = true;
            try
            {
                foreach (var axis in XAxes.Concat(YAxes))
                    axis.VisibleRange = axis.DataRange;
                ZoomState = ZoomStates.AtExtents;
            }
            finally
            {
                zooming = false;
            }
        }

        /// <summary>Ranges are worked out again through the viewport manager.</summary>
        public void InvalidateElement()
        {
            if (suspended > 0)
                return;
            if (viewportManager is ViewportManagerBase manager)
            {
                zooming = true;
                try
                {
                    foreach (var axis in XAxes)
                        axis.VisibleRange = manager.CalculateNewXRange(axis);
                    foreach (var axis in YAxes)
                        axis.VisibleRange = manager.CalculateNewYRange(axis);
                }
                finally
                {
                    zooming = false;
                }
            }
            InvalidateVisual();
        }

        public BitmapSource ExportToBitmapSource()
        {
            return ExportToBitmapSource(true, new Size(ActualWidth, ActualHeight));
        }

        /// <summary>
        /// This overload ignores useXamlRenderSurface, unlike SciChart, where that flag picks the
        /// render surface used for the export. Here the control is measured and arranged at the
        /// given size, then drawn with WPF's RenderTargetBitmap at 96 dpi in Pbgra32. Each side is
        /// truncated to whole pixels and kept at least 1, so a zero-sized control still gives a 1×1
        /// bitmap.
        /// </summary>
        public BitmapSource ExportToBitmapSource(bool useXamlRenderSurface, Size size)
        {
            var width = Math.Max(1, (int)size.Width);
            var height = Math.Max(1, (int)size.Height);
            Measure(size);
            Arrange(new Rect(size));
            var bitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(this);
            return bitmap;
        }
    }
}
