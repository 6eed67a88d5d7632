// Stands in for System.Windows.Controls.TextBox (WPF) under mono: only so that types declaring fields of it load (010's EmailServer).
namespace System.Windows.Controls
{
    public class TextBox
    {
    }
}
