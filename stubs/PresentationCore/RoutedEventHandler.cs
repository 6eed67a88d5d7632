// Stands in for System.Windows.RoutedEventHandler (WPF) under mono.
namespace System.Windows
{
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);
}
