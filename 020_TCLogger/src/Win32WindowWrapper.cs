using System;
using System.Windows.Forms;

namespace TCLogger
{
    /// <summary>
    /// Lets the host's window handle serve as the owner of the add-in's dialogs.
    /// </summary>
    internal class Win32WindowWrapper : IWin32Window
    {
        public Win32WindowWrapper(IntPtr getHandle)
        {
            Handle = getHandle;
        }

        public IntPtr Handle { get; }
    }
}
