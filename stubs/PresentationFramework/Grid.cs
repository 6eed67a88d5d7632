// Stands in for System.Windows.Controls.Grid (WPF) under mono: only so that types deriving from it load.
namespace System.Windows.Controls
{
    public class Grid
    {
    }
}
