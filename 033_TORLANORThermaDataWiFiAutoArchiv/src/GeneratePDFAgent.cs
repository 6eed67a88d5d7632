/*
 * Builds the auto-archive reports as minimal one-page PDFs written by hand. Each Generate overload
 * turns its arguments into text lines, and Write lays those lines out at the given path as a
 * five-object PDF encoded in code page 1252. isBusy is true only while Write runs. IsSelected and
 * IsAlive are flags for the caller, and Dispose only clears IsAlive.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using TORLANOR.WifiLogger.Types;

namespace TORLANOR.ThermaDataWiFi.AutoArchiving.Common
{
    /// <summary>
    /// Writes the auto-archive PDF reports, one at a time per agent. The caller claims a free agent
    /// through IsSelected; a disposed agent is no longer alive.
    /// </summary>
    public class GeneratePDFAgent : IDisposable
    {
        /// <summary>
        /// Volatile so that IsBusy, read from another thread, sees Write's latest value.
        /// </summary>
        private volatile bool isBusy;

        public bool IsSelected { get; set; }
        public bool IsAlive { get; private set; } = true;
        public bool IsBusy { get { return isBusy; } }

        /// <summary>
        /// One page saying that no reading of the file was in alarm.
        /// </summary>
        public void Generate(PDFNoAlarmReportArgs args, ResolveEventHandler resolve)
        {
            Write(Path.Combine(args.StorageDirectory, args.FileName), new List<string> { "No Alarms", args.FilterString, string.Empty, "No reading was in alarm." });
        }

        /// <summary>
        /// One line per reading in alarm, shown in the units asked for, with its sensor, group and
        /// limits.
        /// </summary>
        public void Generate(PDFAlarmReportArgs args, ResolveEventHandler resolve)
        {
            var lines = new List<string> { "Alarms", args.filterString, string.Empty };
            // Readings are listed in time order. A probe with no sensor setting prints no name and
            // no limits, and one with no group prints empty parentheses.
            foreach (var r in args.pairValue.OrderBy(r => r.timeOfReading))
            {
                var sensor = args.sensorSettings.FirstOrDefault(s => s.Item1 == r.probeID)?.Item2;
                string store;
                args.Stores.TryGetValue(r.probeID, out store);
                lines.Add(r.timeOfReading.ToString("G", CultureInfo.CurrentCulture) + "  " + sensor?.SensorName + " (" + store + ")  " + Display(r, args.temperaturesAs)
                    + (sensor == null ? string.Empty : "  limits " + sensor.LowLimit.Reading.ToString("F1") + " to " + sensor.HighLimit.Reading.ToString("F1")));
            }
            Write(args.finalFileName, lines);
        }

        private static string Display(HistoricReading r, TemperatureReadingType temperaturesAs)
        {
            // A humidity reading, or one already in the requested units, is shown from
            // readingNative. Otherwise reading is treated as Celsius: for Fahrenheit, 20 becomes
            // 20 × 1.8 + 32 = 68.0 °F, and any other choice shows it in °C.
            if (r.Units == TemperatureReadingType.RelativeHumidity || r.Units == temperaturesAs)
                return r.readingNative.ToString("F1") + Suffix(r.Units);
            if (temperaturesAs == TemperatureReadingType.DegreesF)
                return (r.reading * 1.8m + 32.0m).ToString("F1") + Suffix(temperaturesAs);
            return r.reading.ToString("F1") + Suffix(TemperatureReadingType.DegreesC);
        }

        private static string Suffix(TemperatureReadingType units)
        {
            switch (units)
            {
                case TemperatureReadingType.DegreesF:
                    return " °F";
                case TemperatureReadingType.RelativeHumidity:
                    return " %RH";
                default:
                    return " °C";
            }
        }

        /// <summary>
        /// A one-page PDF of text lines in Helvetica.
        /// </summary>
        private void Write(string path, IList<string> lines)
        {
            // The flag is set before any file work, and the finally block clears it even if
            // writing throws.
            isBusy = true;
            try
            {
                // The sort levels of the archive names are separated by backslashes.
                path = path.Replace('\\', Path.DirectorySeparatorChar);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                // Text operators: Helvetica at 10 points, starting at x 40, y 800, with 14 points
                // between lines. Each line is then shown with the ' operator, which moves down one
                // line first.
                var text = new StringBuilder("BT /F1 10 Tf 40 800 Td 14 TL");
                // Backslashes are escaped before parentheses. In the other order, the backslash
                // added before each parenthesis would itself be doubled.
                foreach (var line in lines)
                    text.Append(" (" + (line ?? string.Empty).Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)") + ") '");
                text.Append(" ET");
                // Objects 1 to 5 are the catalog, the page tree, one page of 595 by 842 points,
                // its content stream and the font. The stream's /Length counts characters, which
                // equals its byte count because code page 1252 writes each character as one byte.
                var objects = new[]
                {
                    "<< /Type /Catalog /Pages 2 0 R >>",
                    "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                    "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
                    "<< /Length " + text.Length + " >>\nstream\n" + text + "\nendstream",
                    "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>"
                };
                var pdf = new StringBuilder("%PDF-1.4\n");
                var offsets = new List<int>();
                for (int i = 0; i < objects.Length; i++)
                {
                    // The byte offset of each object, equal to the character count for the same
                    // reason, is kept for the xref table.
                    offsets.Add(pdf.Length);
                    pdf.Append((i + 1) + " 0 obj\n" + objects[i] + "\nendobj\n");
                }
                int xref = pdf.Length;
                // Each entry is a ten-digit offset, a five-digit generation and a type, 20 bytes
                // in all. Entry 0 is the standard free-list head, so there are 6 entries and /Size
                // is 6.
                pdf.Append("xref\n0 " + (objects.Length + 1) + "\n0000000000 65535 f \n");
                foreach (var offset in offsets)
                    pdf.Append(offset.ToString("D10") + " 00000 n \n");
                pdf.Append("trailer\n<< /Size " + (objects.Length + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
                File.WriteAllBytes(path, Encoding.GetEncoding(1252).GetBytes(pdf.ToString()));
            }
            finally
            {
                isBusy = false;
            }
        }

        public void Dispose()
        {
            IsAlive = false;
        }
    }
}
