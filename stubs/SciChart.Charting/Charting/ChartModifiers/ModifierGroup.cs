// Stand-in for SciChart's SciChart.Charting.ChartModifiers.ModifierGroup (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
using System.Collections.ObjectModel;
using System.Windows.Markup;
using SciChart.Charting.Visuals;
using SciChart.Core.Utility.Mouse;

namespace SciChart.Charting.ChartModifiers
{
    /// <summary>Several modifiers on one surface.</summary>
    [ContentProperty(nameof(ChildModifiers))]
    public class ModifierGroup : ChartModifierBase
    {
        public ObservableCollection<IChartModifier> ChildModifiers { get; } = new ObservableCollection<IChartModifier>();

        public override ISciChartSurface ParentSurface
        {
            get => base.ParentSurface;
            set
            {
                base.ParentSurface = value;
                foreach (var child in ChildModifiers)
                    if (child is ChartModifierBase modifier)
                        modifier.ParentSurface = value;
            }
        }

        public override void OnModifierDoubleClick(ModifierMouseArgs e)
        {
            foreach (var child in ChildModifiers)
                (child as ChartModifierBase)?.OnModifierDoubleClick(e);
        }
    }
}
