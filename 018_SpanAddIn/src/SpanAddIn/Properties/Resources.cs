using System.Drawing;

namespace SpanAddIn.Properties
{
    /// <summary>
    /// The part's resources (no .resx exists): its strings, blank images and no help PDF.
    /// </summary>
    internal static class Resources
    {
        internal static string Window => "Span Window";
        internal static string HomeViews => "&Home|&Views";
        internal static string Primary => "Primary";

        internal static Bitmap DifferenceAddIn_Difference => new Bitmap(32, 32);
        internal static Bitmap difference_summary1 => new Bitmap(32, 32);

        internal static byte[] TORSAVIO_Help => new byte[0];
    }
}
