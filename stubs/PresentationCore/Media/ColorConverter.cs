// Stands in for System.Windows.Media.ColorConverter (WPF) under mono: reads colours written as #AARRGGBB or #RRGGBB (017's saved series colours).
using System.Globalization;

namespace System.Windows.Media
{
    public class ColorConverter
    {
        public static object ConvertFromString(string value)
        {
            var hex = value.Trim().TrimStart('#');
            var argb = uint.Parse(hex.Length == 6 ? "FF" + hex : hex, NumberStyles.HexNumber);
            return Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
        }
    }
}
