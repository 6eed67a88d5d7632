/*
 * Shows modal Windows Forms message boxes owned by a native window handle. The handle is wrapped
 * in a temporary NativeWindow and released after the box closes.
 */
using System;
using System.Windows.Forms;

namespace ThermaDataLoggerAddIn {
    public class MessageBoxHelper {
        public static void ShowMessageBox(IntPtr hwnd, string text, string caption, MessageBoxIcon icon) {
	        var nw = new NativeWindow();
	        nw.AssignHandle(hwnd);
	        MessageBox.Show(nw, text, caption, MessageBoxButtons.OK, icon);
	        nw.ReleaseHandle();
        }

        public static void ShowMessageBox(IntPtr hwnd, string text, string caption, Action action, MessageBoxIcon icon, MessageBoxButtons buttons, DialogResult result) {
            // A null action returns before any box is shown. Otherwise the action runs only when
            // the user's button matches result.
            if (action == null)
                return;

            var nw = new NativeWindow();
            nw.AssignHandle(hwnd);
            if (MessageBox.Show(nw, text, caption, buttons, icon) == result) {
                action.Invoke();
            }

            nw.ReleaseHandle();
        }
    }
}
