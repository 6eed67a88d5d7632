// Stands in for System.Windows.Controls.ContentControl (WPF) under mono: only so that types built on it (017's chart stand-ins) load.
namespace System.Windows.Controls
{
    public class ContentControl : Control
    {
    }
}
