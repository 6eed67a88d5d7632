// Stand-in for SciChart's SciChart.Charting.Visuals.Annotations.AnnotationCollection (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
using System.Collections.ObjectModel;

namespace SciChart.Charting.Visuals.Annotations
{
    public class AnnotationCollection : ObservableCollection<IAnnotation>
    {
    }
}
