// Stand-in for SciChart's SciChart.Charting.ChartModifiers.RolloverModifier (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
using System.Windows;

namespace SciChart.Charting.ChartModifiers
{
    /// <summary>Shows the values under the mouse, with a tooltip template set per series.</summary>
    public class RolloverModifier : ChartModifierBase
    {
        public static readonly DependencyProperty TooltipTemplateProperty = DependencyProperty.RegisterAttached("TooltipTemplate", typeof(DataTemplate), typeof(RolloverModifier));

        public static DataTemplate GetTooltipTemplate(DependencyObject element) => (DataTemplate)element.GetValue(TooltipTemplateProperty);

        public static void SetTooltipTemplate(DependencyObject element, DataTemplate value) => element.SetValue(TooltipTemplateProperty, value);

        public ShowTooltipOptions ShowTooltipOn { get; set; }
    }
}
