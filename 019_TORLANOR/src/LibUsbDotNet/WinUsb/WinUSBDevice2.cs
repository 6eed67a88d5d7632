/*
 * Reads the product string of a WinUSB device, given its device path, by opening the device only
 * long enough to read its info.
 */
using System.Runtime.CompilerServices;
using Microsoft.Win32.SafeHandles;
using System.Runtime.ConstrainedExecution;
using System.Security.Permissions;
using UsbSerialNumberDescriptor = LibUsbDotNet.Descriptors.UsbSerialNumberDescriptor;

namespace LibUsbDotNet.WinUsb
{
    public static class WinUSBDevice2
    {
        public static bool TryGetProductString(string devicePath, out string ProductName)
        {
            WinUsbDevice device;

            if (WinUsbDevice.Open(devicePath, out device))
            {
                ProductName = device.Info.ProductString;
                device.Close();
                return true;
            }

            // A failed open yields false with an empty product name.
            ProductName = string.Empty;
            return false;
        }
    }
}
