/*
 * Wraps a raw window handle as an IWin32Window, so it can be passed where Windows Forms expects an
 * owner window.
 */
using System;
using System.Windows.Forms;

namespace TORLANOR.ThermaDataLite
{
    internal class Win32Window : IWin32Window
    {
        private IntPtr handle;

        public Win32Window(IntPtr intPtr)
        {
            handle = intPtr;
        }

        public IntPtr Handle => handle;
    }
}
