// Stand-in for SciChart's SciChart.Charting.ChartModifiers.SeriesSelectionModifier (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
using System;

namespace SciChart.Charting.ChartModifiers
{
    /// <summary>Selects the series clicked on.</summary>
    public class SeriesSelectionModifier : ChartModifierBase
    {
        public event EventHandler SelectionChanged;

        protected void OnSelectionChanged()
        {
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
