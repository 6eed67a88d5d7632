using System;

using System.Windows.Forms;

namespace TORLANOR.ThermaDataStudio.Extension.Win32
{
    /// <summary>
    /// Wraps a Win32 window handle for use as an owner window for Windows Forms dialogs.
    /// </summary>
    public class Win32Window : IWin32Window
    {
        /// <summary>
        /// The handle is stored as given and is neither checked nor released, so the window it
        /// names must outlive any dialog owned through this wrapper.
        /// </summary>
        private readonly IntPtr handle;

        // Store the supplied Win32 window handle for future use.

        /// <summary>
        /// Creates a new wrapper for a Win32 window.
        /// </summary>
        /// <param name="source">The Win32 window handle of an existing window.</param>
        public Win32Window(IntPtr source)
        {
            handle = source;
        }

        /// <summary>
        /// The Win32 window handle wrapped by this object.
        /// Hooks up the IWin32Window interface.
        /// </summary>
        public IntPtr Handle
        {
            get
            {
                return handle;
            }
        }
    }
}
