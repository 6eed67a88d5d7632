using System;
using System.Drawing;

namespace DataViewers.ActiveInstruments.Properties
{
    /// <summary>
    /// The part's resources (no .resx exists): blank images, and no help PDF or font file.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap Summary2AddIn_summary => new Bitmap(32, 32);

        internal static Bitmap RoundButton64 => new Bitmap(64, 64);

        internal static byte[] TORLANOR_Help => Array.Empty<byte>();

        internal static byte[] SegMDL2 => Array.Empty<byte>();
    }
}
