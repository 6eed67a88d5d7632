// Stands in for System.Windows.FrameworkElement (WPF) under mono: the members a WinForms view wrapped for WPF
// touches (its logical parent, minimum size, Unloaded), and the data context viewers read.
namespace System.Windows
{
    public class FrameworkElement : DependencyObject
    {
        public DependencyObject Parent { get; protected set; }

        public double MinHeight { get; set; }

        public double MinWidth { get; set; }

        public object DataContext { get; set; }

        public event RoutedEventHandler Unloaded;

        protected void RaiseUnloaded()
        {
            Unloaded?.Invoke(this, new RoutedEventArgs { Source = this });
        }
    }
}
