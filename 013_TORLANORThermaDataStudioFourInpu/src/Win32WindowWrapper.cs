/*
 * Wraps a raw window handle as an IWin32Window, so the handle can be passed where Windows Forms
 * expects one.
 */
using System;
using System.Windows.Forms;

namespace TORLANOR.ThermaDataStudio.FourInputLogger
{
    internal class Win32WindowWrapper : IWin32Window
    {
        public Win32WindowWrapper(IntPtr getHandle)
        {
            Handle = getHandle;
        }

        public IntPtr Handle { get; }
    }
}
