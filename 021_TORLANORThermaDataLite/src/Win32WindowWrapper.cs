/*
 * Does the same wrapping as Win32Window, but uses a get-only auto-property, so the handle is fixed
 * at construction.
 */
using System;
using System.Windows.Forms;

namespace TORLANOR.ThermaDataLite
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
