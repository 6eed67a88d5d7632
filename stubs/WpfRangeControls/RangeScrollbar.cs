// Stand-in for WpfRangeControls.RangeScrollbar: 008's data window binds Minimum, Maximum and Value
// and handles ValueChanged, which WPF's own ScrollBar provides.
using System.Windows.Controls.Primitives;

namespace WpfRangeControls
{
    public class RangeScrollbar : ScrollBar
    {
    }
}
