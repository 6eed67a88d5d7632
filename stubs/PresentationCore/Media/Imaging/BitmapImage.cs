// Stands in for System.Windows.Media.Imaging.BitmapImage (WPF) under mono: only so that types naming it load.
namespace System.Windows.Media.Imaging
{
    public class BitmapImage
    {
    }
}
