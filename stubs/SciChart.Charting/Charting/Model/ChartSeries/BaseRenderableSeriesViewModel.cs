// Stand-in for SciChart's SciChart.Charting.Model.ChartSeries.BaseRenderableSeriesViewModel (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals.PointMarkers;

namespace SciChart.Charting.Model.ChartSeries
{
    /// <summary>A series as the view model describes it; every change is raised as PropertyChanged.</summary>
    public abstract class BaseRenderableSeriesViewModel : IRenderableSeriesViewModel
    {
        private IDataSeries dataSeries;
        private bool isSelected;
        private bool isVisible = true;
        private Color? stroke;
        private int strokeThickness = 1;
        private double opacity = 1.0;
        private string yAxisId = "DefaultAxisId";
        private string styleKey;
        private object tag;
        private IPointMarker pointMarker;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public IDataSeries DataSeries { get => dataSeries; set => Set(ref dataSeries, value); }

        public bool IsSelected { get => isSelected; set => Set(ref isSelected, value); }

        public bool IsVisible { get => isVisible; set => Set(ref isVisible, value); }

        public Color? Stroke { get => stroke; set => Set(ref stroke, value); }

        public int StrokeThickness { get => strokeThickness; set => Set(ref strokeThickness, value); }

        public double Opacity { get => opacity; set => Set(ref opacity, value); }

        public string YAxisId { get => yAxisId; set => Set(ref yAxisId, value); }

        public string StyleKey { get => styleKey; set => Set(ref styleKey, value); }

        public object Tag { get => tag; set => Set(ref tag, value); }

        public IPointMarker PointMarker { get => pointMarker; set => Set(ref pointMarker, value); }
    }
}
