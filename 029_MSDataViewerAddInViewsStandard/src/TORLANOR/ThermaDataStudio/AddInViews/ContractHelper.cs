using System.Windows.Media;

namespace TORLANOR.ThermaDataStudio.AddInViews
{
    /// <summary>
    /// Conversions for values the host passes as plain numbers.
    /// </summary>
    public static class ContractHelper
    {
        /// <summary>
        /// A colour passed as its 32-bit ARGB value (System.Drawing.Color.ToArgb), e.g.
        /// 0xFF336699 gives A=255 R=0x33 G=0x66 B=0x99.
        /// </summary>
        public static Color ConvertToColor(this long value)
        {
            return Color.FromArgb((byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value);
        }
    }
}
