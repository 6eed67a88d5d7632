// Stand-in for SciChart's SciChart.Charting.Visuals.Annotations.BoxAnnotation (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
namespace SciChart.Charting.Visuals.Annotations
{
    public class BoxAnnotation : AnnotationBase
    {
    }
}
