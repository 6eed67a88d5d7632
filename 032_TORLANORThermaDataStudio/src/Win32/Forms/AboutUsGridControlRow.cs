/*
 * A plain data row: two text fields, an image and an Assembly reference, each a settable property.
 */
using System.Drawing;
using System.Reflection;

namespace TORLANOR.ThermaDataStudio.Win32.Forms
{
    internal class AboutUsGridControlRow
    {
        public string Description { get; set; }

        public string Version { get; set; }

        public Image UpToDate { get; set; }

        public Assembly Tag { get; set; }
    }
}
