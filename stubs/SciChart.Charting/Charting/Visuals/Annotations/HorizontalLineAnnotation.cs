// Stand-in for SciChart's SciChart.Charting.Visuals.Annotations.HorizontalLineAnnotation (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
using System.Windows.Media;

namespace SciChart.Charting.Visuals.Annotations
{
    public class HorizontalLineAnnotation : AnnotationBase
    {
        public Brush Stroke { get; set; }

        public double StrokeThickness { get; set; }
    }
}
