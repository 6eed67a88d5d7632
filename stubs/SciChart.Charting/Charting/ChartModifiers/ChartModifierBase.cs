// Stand-in for SciChart's SciChart.Charting.ChartModifiers.ChartModifierBase (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
using System.Windows.Controls;
using SciChart.Charting.Visuals;
using SciChart.Core.Utility.Mouse;

namespace SciChart.Charting.ChartModifiers
{
    /// <summary>A mouse behaviour of a surface.</summary>
    public abstract class ChartModifierBase : ContentControl, IChartModifier
    {
        private ISciChartSurface parentSurface;

        public virtual ISciChartSurface ParentSurface
        {
            get => parentSurface;
            set => parentSurface = value;
        }

        public virtual void OnModifierDoubleClick(ModifierMouseArgs e)
        {
        }
    }
}
