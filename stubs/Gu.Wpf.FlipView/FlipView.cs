// Stand-in for Gu.Wpf.FlipView.FlipView: 014's summary control lists its per-log statistics in it
// through ItemsSource, which WPF's Selector provides (one item is selected at a time).
using System.Windows.Controls.Primitives;

namespace Gu.Wpf.FlipView
{
    public class FlipView : Selector
    {
    }
}
