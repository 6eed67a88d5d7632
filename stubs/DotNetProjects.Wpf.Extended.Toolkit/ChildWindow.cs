// Stand-in for Xceed.Wpf.Toolkit.ChildWindow (not served): 010 only names the type to load this assembly.
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit
{
    public class ChildWindow : ContentControl
    {
    }
}
