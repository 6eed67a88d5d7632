// Stands in for System.Windows.Markup.IStyleConnector (WPF) under mono: only so that WPF controls whose XAML
// templates hook events (they implement it) load.
namespace System.Windows.Markup
{
    public interface IStyleConnector
    {
        void Connect(int connectionId, object target);
    }
}
