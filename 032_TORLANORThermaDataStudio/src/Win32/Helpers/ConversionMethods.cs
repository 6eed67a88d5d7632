namespace TORLANOR.ThermaDataStudio.Win32.Helpers
{
    using System.Windows;
    using System.Windows.Interop;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    /// <summary>Provides methods converting an icon to a bitmap source for literal stack synchronised applications</summary>    
    static internal class ConversionMethods
    {
        /// <summary>
        /// Converts an icon to an image source.
        /// </summary>
        /// <param name="icon">The icon.</param>
        /// <returns>The converted icon as an ImageSource.</returns>
        static public ImageSource ToImageSource(this System.Drawing.Icon icon)
        {
            // Int32Rect.Empty takes the whole icon, and empty size options keep the icon's own
            // pixel size instead of scaling it.
            return Imaging.CreateBitmapSourceFromHIcon(
            icon.Handle,
            Int32Rect.Empty,
            BitmapSizeOptions.FromEmptyOptions());
        }
    }
}
