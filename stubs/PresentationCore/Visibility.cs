// Stands in for System.Windows.Visibility (WPF) under mono: so that view models with Visibility properties (017's graph) load.
namespace System.Windows
{
    public enum Visibility : byte
    {
        Visible,
        Hidden,
        Collapsed
    }
}
