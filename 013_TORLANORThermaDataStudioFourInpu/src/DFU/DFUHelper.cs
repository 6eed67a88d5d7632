/*
 * Reads a firmware version from a HID logger by fetching indexed string 170 and parsing it with
 * Version.TryParse. A simulated instrument supplies the raw bytes through its mock reader, which
 * are decoded as UTF-16 with trailing nulls trimmed. A real device is opened by its device path
 * and queried with HidD_GetIndexedString. On both paths a failed read or parse returns false with
 * newVersion null.
 */
using System.Windows;
using HidLibrary;
using System;
using System.Runtime.InteropServices;
using PInvoke;
using static PInvoke.Kernel32;
using TORLANOR.ThermaDataLogger.FourChannel.Wrapper;
using System.Text;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Constants;
using Microsoft.Win32.SafeHandles;
using System.IO;

namespace TORLANOR.ThermaDataStudio.FourInputLogger.DFU
{
    class DFUHelper
    {
        public static bool TryPeekFirmwareVersion(IHidDevice device, out Version newVersion)
        {
            // A simulated logger gives its strings through the wrapper's mock seam, as TORLANOR4ChannelLogger reads them.
            if (device is IMockInstrument mock)
            {
                mock.ReadMockIndexedString(170, out var data);
                return Version.TryParse(Encoding.Unicode.GetString(data).Trim('\0'), out newVersion);
            }

            // nLength must hold the structure's own size, so it is filled in once the instance
            // exists.
            Kernel32.SECURITY_ATTRIBUTES sa = new Kernel32.SECURITY_ATTRIBUTES()
            {
                bInheritHandle = 1,
                lpSecurityDescriptor = IntPtr.Zero
            };
            sa.nLength = Marshal.SizeOf(sa);

            // Access 0 requests no read or write rights, because the handle is only used for the
            // HidD query below. Sharing read and write leaves the device open to other handles.
            SafeObjectHandle hF = Kernel32.CreateFile(device.DevicePath  //Opens an object file.
            , 0
            , Kernel32.FileShare.FILE_SHARE_READ | Kernel32.FileShare.FILE_SHARE_WRITE
            , sa
            , Kernel32.CreationDisposition.OPEN_EXISTING
            , 0
            , Kernel32.SafeObjectHandle.Null);

            // The same 256 is passed to the native call as the buffer size.
            StringBuilder reqBuf = new StringBuilder("", 256);
            bool retn = NativeMethods.HidD_GetIndexedString(hF, 170, reqBuf, 256);
            Version tempverW;
            // A parse failure falls through to the same false result as a failed call, after the
            // handle is released.
            if (retn == true && Version.TryParse(reqBuf.ToString(),out tempverW) == true)
            {
                hF.Dispose();
                newVersion = tempverW;
                return true;
            }

            hF.Dispose();
            newVersion = null;
            return false;
        }
    }
}
