// Stands in for System.Windows.Controls.Control (WPF) under mono: only so that types built on it (017's chart stand-ins) load.
namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
    }
}
