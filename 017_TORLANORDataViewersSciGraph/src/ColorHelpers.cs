namespace TORLANOR.DataViewers.SciGraph
{
    /// <summary>
    /// Converts series colours between WPF (the chart) and WinForms (the colour dialog).
    /// </summary>
    internal static class ColorHelpers
    {
        public static System.Drawing.Color ToWinFormsColor(System.Windows.Media.Color color)
        {
            return System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        public static System.Windows.Media.Color ToWPFColor(System.Drawing.Color color)
        {
            return System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        /// <summary>The hue of a WPF colour, in degrees, as WinForms colours give it.</summary>
        public static float GetHue(this System.Windows.Media.Color color)
        {
            return ToWinFormsColor(color).GetHue();
        }
    }
}
