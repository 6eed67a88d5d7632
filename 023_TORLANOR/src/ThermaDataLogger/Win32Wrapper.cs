using System;
using System.Windows.Forms;

namespace ThermaDataLogger
{
    // Wraps an IntPtr (hopefully the main window handle, but we don't care) so that,
    // then passed as the parent for a message box, we don't get a "owner must be... "
    // exception.
    class Win32Wrapper : IWin32Window
    {
        /// <summary>
        /// Stored unchanged and never validated; IntPtr.Zero or a closed window's handle passes
        /// through as is.
        /// </summary>
        private readonly IntPtr handle;

        public Win32Wrapper(IntPtr handle)
        {
            this.handle = handle;
        }

        /// <summary>
        /// IWin32Window needs only this property, so any raw handle can serve as an owner.
        /// </summary>
        public IntPtr Handle
        {
            get { return handle; }
        }
    }
}
