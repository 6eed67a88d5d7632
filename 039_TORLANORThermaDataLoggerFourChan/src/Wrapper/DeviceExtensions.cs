/*
 * Reads a HID device's string descriptors. ReadIndexedString fetches a descriptor by index through
 * hid.dll. If the device is open it uses the device's read handle; otherwise it opens a
 * short-lived handle through OpenDeviceIO. The serial number, manufacturer and product helpers
 * call HidLibrary's read methods and decode the UTF-16 bytes into trimmed strings, or return an
 * empty string when the read fails.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using HidLibrary;
using PInvoke;
using static PInvoke.Kernel32;

namespace TORLANOR.ThermaDataLogger.FourChannel.Wrapper
{
    internal static class DeviceExtensions
    {
        public static bool ReadIndexedString(this IHidDevice source, byte stringIndex, out byte[] data)
        {
            // The buffer is allocated before the null check, so data is set even when the method
            // throws or the native call returns false; 254 bytes hold up to 127 UTF-16 characters.
            data = new byte[254];

            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            var returnValue = false;
            // Reusing the read handle of an open device avoids a second CreateFile on the same
            // path.
            if (source.IsOpen)
            {
                try
                {
                   returnValue = NativeMethods.HidD_GetIndexedString(source.ReadHandle, stringIndex, ref data[0], data.Length);
                }
                catch (Exception ex)
                {
                    // Only failures on this branch are rewrapped with the device path; the other
                    // branch lets exceptions pass unchanged.
                    throw new Exception($"Error accessing HID device '{source.DevicePath}'", ex);
                }
            }
            else
            {
                // The handle is opened with an access mask of zero, and the using block disposes
                // it, so it lives only for this one query.
                using (var hidHandle = OpenDeviceIO(source.DevicePath, 0))
                {
                    returnValue = NativeMethods.HidD_GetIndexedString(hidHandle, stringIndex, ref data[0], data.Length);
                }
            }

            return returnValue;
        }

        private static void CloseDeviceIO(IntPtr handle)
        {
            if (System.Environment.OSVersion.Version.Major > 5)
            {
                using (SafeObjectHandle safeObjectHandle = new SafeObjectHandle(handle, true))
                {
                    PInvoke.Kernel32.CancelIoEx(safeObjectHandle, IntPtr.Zero); // Cancel any pending IO to allow threads to exit
                }
            }
            PInvoke.Kernel32.CloseHandle(handle);
        }

        private static SafeObjectHandle OpenDeviceIO(string devicePath, ACCESS_MASK deviceAccess)
        {
            // Opens in non-overlapped mode with read and write sharing, so other open handles to
            // the device are not refused.
            return OpenDeviceIO(devicePath, DeviceMode.NonOverlapped, deviceAccess, FileShare.FILE_SHARE_READ | FileShare.FILE_SHARE_WRITE);
        }

        private static SafeObjectHandle OpenDeviceIO(string devicePath, DeviceMode deviceMode, ACCESS_MASK deviceAccess, FileShare shareMode)
        {
            var secAttributes = new SECURITY_ATTRIBUTES();
            CreateFileFlags createFileDwFlags = 0;

            if (deviceMode == DeviceMode.Overlapped)
            {
                createFileDwFlags = CreateFileFlags.FILE_FLAG_OVERLAPPED;
            }

            secAttributes.lpSecurityDescriptor = IntPtr.Zero;
            // A nonzero bInheritHandle makes the handle inheritable by child processes.
            secAttributes.bInheritHandle = 1; //Boolean Is True
            secAttributes.nLength = Marshal.SizeOf(secAttributes);
            
            return PInvoke.Kernel32.CreateFile(devicePath, deviceAccess, shareMode, secAttributes,
                                        CreationDisposition.OPEN_EXISTING, createFileDwFlags, SafeObjectHandle.Null);
        }

        public static string SerialNumberString(this IHidDevice device)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            byte[] bytes;
            if (device.ReadSerialNumber(out bytes))
            {
                // The descriptor bytes are UTF-16, and any NUL padding in the fixed-size buffer is
                // trimmed from both ends.
                return Encoding.Unicode.GetString(bytes).Trim('\0');
            }

            return string.Empty;
        }

        public static string ManufacturerString(this IHidDevice device)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            byte[] bytes;
            if (device.ReadManufacturer(out bytes))
            {
                return Encoding.Unicode.GetString(bytes).Trim('\0');
            }

            return string.Empty;
        }

        public static string ProductString(this IHidDevice device)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            byte[] bytes;
            if (device.ReadProduct(out bytes))
            {
                return Encoding.Unicode.GetString(bytes).Trim('\0');
            }

            return string.Empty;
        }
        internal class NativeMethods
        {
            /// <summary>
            /// Passing ref byte hands over the address of the array's first element, so the native
            /// call writes straight into the caller's buffer; the second overload accepts a
            /// SafeObjectHandle.
            /// </summary>
            [DllImport(@"hid.dll", EntryPoint = "HidD_GetIndexedString", CharSet = CharSet.Unicode)]
            internal static extern bool HidD_GetIndexedString(IntPtr hidDeviceObject, uint stringIndex, ref byte lpReportBuffer, int ReportBufferLength);

            [DllImport(@"hid.dll", EntryPoint = "HidD_GetIndexedString", CharSet = CharSet.Unicode)]
            internal static extern bool HidD_GetIndexedString(SafeObjectHandle hidDeviceObject, uint stringIndex, ref byte lpReportBuffer, int ReportBufferLength);
        }
    }
}
