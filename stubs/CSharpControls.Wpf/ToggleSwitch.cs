// Stand-in for CSharpControls.Wpf.ToggleSwitch (not served): 017 only names the type.
using System.Windows.Controls.Primitives;

namespace CSharpControls.Wpf
{
    public class ToggleSwitch : ToggleButton
    {
    }
}
