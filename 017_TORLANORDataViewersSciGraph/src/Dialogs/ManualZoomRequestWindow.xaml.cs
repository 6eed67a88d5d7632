/*
 * Dialog that takes a ManualZoomRequestWindow_Model as its DataContext, so its XAML bindings work
 * on the caller's own model object.
 */
using System.Windows;

namespace TORLANOR.DataViewers.SciGraph.Dialogs
{
    /// <summary>
    /// Interaction logic for ManualZoomRequestWindow.xaml
    /// </summary>
    internal partial class ManualZoomRequestWindow : Window
    {
        private readonly ManualZoomRequestWindow_Model data;

        public ManualZoomRequestWindow(ManualZoomRequestWindow_Model data)
        {
            this.InitializeComponent();
            this.data = data;
            this.DataContext = data;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog and makes that call
            // return true.
            DialogResult = true;
        }
    }
}
