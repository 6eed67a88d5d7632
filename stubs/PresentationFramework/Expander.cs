// Stands in for System.Windows.Controls.Expander (WPF) under mono: only so that types declaring fields of it (017's graph window) load.
namespace System.Windows.Controls
{
    public class Expander : ContentControl
    {
    }
}
