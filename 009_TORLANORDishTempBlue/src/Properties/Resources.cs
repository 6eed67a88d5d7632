using System.Drawing;

namespace TORLANOR.DishTempBlue.Properties
{
    /// <summary>
    /// The add-in's resources (no .resx came with the part): the unit strings, and blank
    /// placeholder images.
    /// </summary>
    internal class Resources
    {
        internal static string Celsius => "°C";

        internal static string Fahrenheit => "°F";

        internal static Bitmap STDO_Normal => new Bitmap(48, 48);

        internal static Bitmap STDO_Washout => new Bitmap(48, 48);

        internal static Bitmap STDO_TORSAVIO_Normal => new Bitmap(48, 48);

        internal static Bitmap STDO_TORSAVIO_Washout => new Bitmap(48, 48);

        internal static Bitmap listview_torlanor => new Bitmap(70, 70);

        internal static Bitmap listview_torsavio => new Bitmap(70, 70);
    }
}
