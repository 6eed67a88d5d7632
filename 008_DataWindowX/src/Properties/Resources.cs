namespace DataWindowX.Properties
{
    /// <summary>
    /// The images and help file the add-in reads, in plain form: no .resx exists, so the images are
    /// blank and the help PDF is empty.
    /// </summary>
    internal static class Resources
    {
        internal static System.Drawing.Bitmap DataWindow_data => Blank(32);

        internal static System.Drawing.Bitmap DataWindow_ButtonAutoScroll => Blank(32);

        internal static System.Drawing.Bitmap DataWindow_temperature_ave => Blank(32);

        internal static System.Drawing.Bitmap DataWindow_temperature_max => Blank(32);

        internal static System.Drawing.Bitmap DataWindow_temperature_min => Blank(32);

        internal static System.Drawing.Bitmap DataWindow_temperature_span => Blank(32);

        internal static System.Drawing.Bitmap DataWindow_humidity_ave => Blank(32);

        internal static System.Drawing.Bitmap DataWindow_humidity_max => Blank(32);

        internal static System.Drawing.Bitmap DataWindow_humidity_min => Blank(32);

        internal static System.Drawing.Bitmap DataWindow_humidity_span => Blank(32);

        internal static System.Drawing.Bitmap data_summary1 => Blank(64);

        internal static byte[] TORSAVIO_Help => new byte[0];

        private static System.Drawing.Bitmap Blank(int size)
        {
            return new System.Drawing.Bitmap(size, size);
        }
    }
}
