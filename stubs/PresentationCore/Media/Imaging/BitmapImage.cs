// Stands in for System.Windows.Media.Imaging.BitmapImage (WPF) under mono: only so that code naming it loads.
namespace System.Windows.Media.Imaging
{
    public class BitmapImage
    {
        public System.IO.Stream StreamSource { get; set; }
    }
}
