// Stands in for System.Windows.Controls.Primitives.ScrollBar (WPF) under mono: only so that types built on it
// (WpfRangeControls.RangeScrollbar, which 008 names when it starts) load.
namespace System.Windows.Controls.Primitives
{
    public class ScrollBar : FrameworkElement
    {
    }
}
