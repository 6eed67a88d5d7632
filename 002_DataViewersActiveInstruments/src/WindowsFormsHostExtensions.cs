using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace DataViewers.ActiveInstruments
{
    internal static class WindowsFormsHostExtensions
    {
        /// <summary>
        /// Wraps the WinForms view in a WPF element, as the host shows viewers' windows.
        /// </summary>
        public static WindowsFormsHost WrapInWPFUserControl(this IActiveInstrumentsWindow window)
        {
            return new WindowsFormsHost { Child = (Control)window };
        }
    }
}
