/*
 * Shows a saved XPS file read-only in the window's document viewer.
 */
using System.IO;
using System.Windows;
using System.Windows.Xps.Packaging;

namespace DataWindowX {
	/// <summary>
	///     Interaction logic for PrintPreviewWindow.xaml
	/// </summary>
	public partial class PrintPreviewWindow : Window {
		public PrintPreviewWindow(string fn) {
			InitializeComponent();

			var xps = new XpsDocument(fn, FileAccess.Read);
			document.Document = xps.GetFixedDocumentSequence();
			// The package stays open while the viewer shows it.
			Closed += (s, e) => xps.Close();
		}
	}
}
