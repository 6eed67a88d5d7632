// Stands in for System.Windows.Media.Brush (WPF) under mono: the base of the cell colours 008's data window hands out.
namespace System.Windows.Media
{
    public abstract class Brush
    {
    }
}
