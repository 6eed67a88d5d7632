// Stand-in for LibUsbDotNet.WinUsb.WinUsbDevice (LibUsbDotNet is not served). WinUSB is a Windows driver: as on any
// machine without it, Open finds no device and returns false.
using LibUsbDotNet.Info;
using LibUsbDotNet.Main;

namespace LibUsbDotNet.WinUsb
{
    public class WinUsbDevice : UsbDevice
    {
        private WinUsbDevice()
        {
            Info = new UsbDeviceInfo();
        }

        public static bool Open(string devicePath, out WinUsbDevice usbDevice)
        {
            usbDevice = null;
            return false;
        }

        public UsbDeviceInfo Info { get; private set; }

        public bool GetLangIDs(out short[] langIDs)
        {
            langIDs = new short[0];
            return false;
        }

        public bool GetString(out string stringData, short langId, byte stringIndex)
        {
            stringData = null;
            return false;
        }

        public UsbEndpointReader OpenEndpointReader(ReadEndpointID readEndpointID, int readBufferSize)
        {
            return new UsbEndpointReader(readEndpointID, readBufferSize);
        }

        public UsbEndpointWriter OpenEndpointWriter(WriteEndpointID writeEndpointID)
        {
            return new UsbEndpointWriter(writeEndpointID);
        }

        public override bool Close()
        {
            return true;
        }
    }
}
