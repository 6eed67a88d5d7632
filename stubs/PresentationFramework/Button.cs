// Stands in for System.Windows.Controls.Button (WPF) under mono: only so that types declaring fields of it load.
namespace System.Windows.Controls
{
    public class Button
    {
    }
}
