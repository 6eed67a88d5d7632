/*
 * P/Invoke declarations for Windows. They cover the device-change event codes and broadcast
 * structs used to recognise a device arriving or leaving, and two WinINet calls that check for an
 * internet connection. This class only declares them; the callers live elsewhere.
 */
using System;
using System.Runtime.InteropServices;

namespace TCLogger
{
    /// <summary>
    /// Windows device-change broadcasts and the WinINet connection checks.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// WM_DEVICECHANGE event codes, carried in the message's wParam, which is why they are
        /// IntPtr values rather than ints.
        /// </summary>
        internal static readonly IntPtr DBT_DEVICEARRIVAL = (IntPtr)0x8000;
        internal static readonly IntPtr DBT_DEVICEREMOVECOMPLETE = (IntPtr)0x8004;
        /// <summary>
        /// Value of dbch_DeviceType that marks a device-interface broadcast, which can then be read
        /// with the fuller DEV_BROADCAST_DEVICEINTERFACE1 layout.
        /// </summary>
        internal const int DBT_DEVTYP_DEVICEINTERFACE = 5;

        /// <summary>
        /// Common header at the start of every broadcast; its type field decides which fuller
        /// struct the message can be read as.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct DEV_BROADCAST_HDR
        {
            public int dbch_Size;
            public int dbch_DeviceType;
            public int dbch_Reserved;
        }

        /// <summary>
        /// Sequential layout with fixed-size arrays, so marshalling copies 16 bytes for the class
        /// GUID followed by 255 bytes for the device name.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct DEV_BROADCAST_DEVICEINTERFACE1
        {
            public int dbcc_size;
            public int dbcc_devicetype;
            public int dbcc_reserved;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] dbcc_classguid;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
            public byte[] dbcc_name;
        }

        /// <summary>
        /// The bool result tells whether a connection is present; the out flags describe its kind.
        /// </summary>
        [DllImport("wininet.dll", SetLastError = true)]
        internal static extern bool InternetGetConnectedState(out int lpdwFlags, int dwReserved);

        [DllImport("wininet.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        internal static extern bool InternetCheckConnection(string lpszUrl, int dwFlags, int dwReserved);
    }
}
