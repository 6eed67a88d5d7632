// Stand-in for Xceed.Wpf.Toolkit.DecimalUpDown (not served): 013's XAML only places and names it, so a plain text box.
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit
{
    public class DecimalUpDown : TextBox
    {
    }
}
