/*
 * Supplies the add-in's display strings, image resources and help bytes as static properties with
 * fixed values. Each image property returns a new blank 32×32 or 16×16 Bitmap on every read, and
 * the two help properties return empty byte arrays.
 */
using System;
using System.Drawing;

namespace ProbeMapAddIn.Properties
{
    /// <summary>
    /// The part's resources (no .resx exists): its strings, blank images and no help PDFs.
    /// </summary>
    internal static class Resources
    {
        internal static string ProbeMap => "Probe Map";
        internal static string HomeViews => "&Home|&Views";
        internal static string ButtonAddLocation => "&Probe Map|&Map";
        internal static string LockMap => "Lock Map";
        internal static string AddOpenProbeMap => "Add Map";
        internal static string DeleteProbeMap => "Delete Map";
        /// <summary>
        /// The value ends with a space, so any text appended to it is separated from the word
        /// without adding one.
        /// </summary>
        internal static string Delete => "Delete ";
        internal static string FormTitle => "Probe Map";
        internal static string SR___ => "---";
        internal static string SR____ => " - ";
        internal static string SR______ => "------";
        internal static string Untitled => "Untitled";
        internal static string Type => "Type: ";
        internal static string Number => "Serial Number: ";
        internal static string Limit => "High Limit: ";
        internal static string LowLimit => "Low Limit: ";
        internal static string Information => "Information";
        internal static string Info => "No details are available for this probe.";
        internal static string Print => "Probe Map";
        internal static string Preview => "Print Preview";
        /// <summary>
        /// This value also ends with a space, so text appended after it follows with a gap.
        /// </summary>
        internal static string Report => "Probe Map Report ";
        /// <summary>
        /// The key of the labels' context menu in the map control's resources.
        /// </summary>
        internal static string CreateProbeLabel => "ContextMenu1";

        /// <summary>
        /// These properties are expression-bodied, so each read creates a new Bitmap that the
        /// caller then owns. Two reads never return the same object.
        /// </summary>
        internal static Bitmap ProbeMapAddIn_map => new Bitmap(32, 32);
        internal static Bitmap ProbeMapAddIn_probemap_summary => new Bitmap(32, 32);
        internal static Bitmap ProbeMapAddIn_ButtonSelectMap => new Bitmap(32, 32);
        internal static Bitmap ProbeMapAddIn_ButtonProbes => new Bitmap(32, 32);
        internal static Bitmap ProbeMapAddIn_ButtonLock => new Bitmap(32, 32);
        internal static Bitmap ProbeMapAddIn_ButtonAdd => new Bitmap(32, 32);
        internal static Bitmap ProbeMapAddIn_ButtonDelete => new Bitmap(32, 32);
        internal static Bitmap ProbeMapAddIn_temperature => new Bitmap(16, 16);
        internal static Bitmap ProbeMapAddIn_humidity => new Bitmap(16, 16);
        internal static Bitmap ProbeMapAddIn_voltage => new Bitmap(16, 16);
        internal static Bitmap unknown1 => new Bitmap(16, 16);

        /// <summary>
        /// Array.Empty returns a shared zero-length array, so a caller gets no help content at all.
        /// </summary>
        internal static byte[] TORLANOR_Help => Array.Empty<byte>();
        internal static byte[] TORSAVIO_Help => Array.Empty<byte>();
    }
}
