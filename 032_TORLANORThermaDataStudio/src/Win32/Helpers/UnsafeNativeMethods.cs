/*
 * Declares the COM IOleWindow interface by its IID so managed code can ask a COM object for its
 * window handle.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace TORLANOR.ThermaDataStudio.Win32.Helpers
{
    internal static class UnsafeNativeMethods
    {
        [ComImport]
        [Guid("00000114-0000-0000-C000-000000000046")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IOleWindow
        {
            /// <summary>
            /// PreserveSig returns the HRESULT as an int instead of throwing, so callers must check
            /// it before using hwnd.
            /// </summary>
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int GetWindow(out IntPtr hwnd);

            void ContextSensitiveHelp(int fEnterMode);
        }
    }
}
