// Stand-in for SciChart's SciChart.Charting.Visuals.Annotations.IAnnotation (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
namespace SciChart.Charting.Visuals.Annotations
{
    public interface IAnnotation
    {
        string YAxisId { get; set; }
    }
}
