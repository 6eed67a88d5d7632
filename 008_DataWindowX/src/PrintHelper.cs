/*
 * Writes a paginated document to a temporary XPS file with a print ticket for the page size, shows
 * it in a modal preview window, and then deletes the file.
 */
using System.IO;
using System.Printing;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using TORLANOR.ThermaDataStudio.Help;

namespace DataWindowX {
	public static class PrintHelper {
		/// <summary>
		/// Millimetres are divided by 25.4 and multiplied by 96 to convert them to
		/// device-independent units, about 794 by 1123.
		/// </summary>
		private static readonly PageMediaSize A4PaperSize = new PageMediaSize(210d / 25.4d * 96d, 297d / 25.4d * 96d);
		private static readonly PageMediaSize LetterPaperSize = new PageMediaSize(816d, 1054d);
		public static bool PrintPreview(DocumentPaginator data, ITellYouWhichTargetAudience tellYouWhichTargetAudience) {
			try {
				var pageSize = A4PaperSize;
				if (tellYouWhichTargetAudience != null) {
					if (tellYouWhichTargetAudience.GetTargetAudience() == TargetAudience.Scientific) {
						pageSize = LetterPaperSize;
					}
				}
				var fn = Path.ChangeExtension(Path.GetTempFileName(), "xps");
				// Clearing the .xps path means the package is created fresh.
				File.Delete(fn);
				var xps = new XpsDocument(fn, FileAccess.ReadWrite);
				var xw = XpsDocument.CreateXpsDocumentWriter(xps);
				var ticket = new System.Printing.PrintTicket {
					PageMediaSize = pageSize
				};
				xw.Write(data, ticket);
				// The package must be closed before the preview window opens the same file for
				// reading.
				xps.Close();
				var preview = new PrintPreviewWindow(fn);
				preview.ShowDialog();
				// ShowDialog returns only after the window has closed and released the file.
				File.Delete(fn);
				return true;
			} catch (XpsSerializationException) {
				return false;
			}
		}
	}
}
