// Stands in for System.Windows.Controls.CheckBox (WPF) under mono: only so that types declaring fields of it load.
namespace System.Windows.Controls
{
    public class CheckBox
    {
    }
}
