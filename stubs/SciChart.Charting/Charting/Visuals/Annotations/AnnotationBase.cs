// Stand-in for SciChart's SciChart.Charting.Visuals.Annotations.AnnotationBase (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
using System;
using System.Windows.Controls;

namespace SciChart.Charting.Visuals.Annotations
{
    /// <summary>A mark on the chart between X1/Y1 and X2/Y2, against one Y axis.</summary>
    public abstract class AnnotationBase : ContentControl, IAnnotation
    {
        public string YAxisId { get; set; } = "DefaultAxisId";

        public IComparable X1 { get; set; }

        public IComparable X2 { get; set; }

        public IComparable Y1 { get; set; }

        public IComparable Y2 { get; set; }
    }
}
