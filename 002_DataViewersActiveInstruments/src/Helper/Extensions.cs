using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DataViewers.ActiveInstruments.Helper
{
    internal static class Extensions
    {
        internal static class Scrollbars
        {
            internal enum WhichScrollbarToExamine { Horizontal, Vertical }

            private const int GWL_STYLE = -16;
            private const int WS_HSCROLL = 0x00100000;
            private const int WS_VSCROLL = 0x00200000;

            [DllImport("user32.dll")]
            private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

            /// <summary>
            /// Reads the window's scroll bar styles; where user32 is absent the bar counts as hidden.
            /// </summary>
            internal static bool isScrollbarVisible(Control control, WhichScrollbarToExamine which)
            {
                try
                {
                    var style = GetWindowLong(control.Handle, GWL_STYLE);
                    return (style & (which == WhichScrollbarToExamine.Horizontal ? WS_HSCROLL : WS_VSCROLL)) != 0;
                }
                catch (DllNotFoundException)
                {
                    return false;
                }
                catch (EntryPointNotFoundException)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// The group's native id (ListViewGroup keeps it internal), as native hit tests report it.
        /// </summary>
        internal static int ExtractID(this ListViewGroup group)
        {
            var property = typeof(ListViewGroup).GetProperty("ID", BindingFlags.Instance | BindingFlags.NonPublic);
            return property == null ? -1 : (int)property.GetValue(group);
        }
    }
}
