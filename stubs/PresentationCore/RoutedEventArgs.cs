// Stands in for System.Windows.RoutedEventArgs (WPF) under mono: the element an event comes from.
namespace System.Windows
{
    public class RoutedEventArgs : EventArgs
    {
        public object Source { get; set; }
    }
}
