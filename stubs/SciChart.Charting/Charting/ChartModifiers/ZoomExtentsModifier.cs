// Stand-in for SciChart's SciChart.Charting.ChartModifiers.ZoomExtentsModifier (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
using SciChart.Core.Utility.Mouse;

namespace SciChart.Charting.ChartModifiers
{
    /// <summary>A double click zooms the surface to its data.</summary>
    public class ZoomExtentsModifier : ChartModifierBase
    {
        public override void OnModifierDoubleClick(ModifierMouseArgs e)
        {
            ParentSurface?.ZoomExtents();
        }
    }
}
