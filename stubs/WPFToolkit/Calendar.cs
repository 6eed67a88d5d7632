// Stand-in for Microsoft.Windows.Controls.Calendar of the WPF Toolkit (not served): 017 only names the type.
using System.Windows.Controls;

namespace Microsoft.Windows.Controls
{
    public class Calendar : Control
    {
    }
}
