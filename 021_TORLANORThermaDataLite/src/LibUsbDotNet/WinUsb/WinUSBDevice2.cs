/*
 * Opens a WinUSB device by path only long enough to read its product string, then closes it.
 */
using System;

using LibUsbDotNet.Info;
using LibUsbDotNet.LudnMonoLibUsb;
using LibUsbDotNet.Main;
using LibUsbDotNet.Internal;


namespace LibUsbDotNet.WinUsb
{
    public static class WinUSBDevice2
    {
        public static Boolean TryGetProductString(String devicePath, out String ProductName)
        {
            WinUsbDevice wusbDevice;
            if (WinUsbDevice.Open(devicePath, out wusbDevice))
            {
                ProductName = wusbDevice.Info.ProductString;
                wusbDevice.Close();
                return true;

            }
            // C# requires out parameters to be assigned on every path, so a failed open yields an
            // empty name.
            ProductName = string.Empty;
            return false;
        }
    }
}
