// Stands in for System.Windows.Controls.ScrollViewer (WPF) under mono: only so that types declaring fields of it load.
namespace System.Windows.Controls
{
    public class ScrollViewer
    {
    }
}
