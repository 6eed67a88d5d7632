// Stand-in for LibUsbDotNet.Info.UsbDeviceInfo (LibUsbDotNet is not served): descriptor and strings of an opened device.
namespace LibUsbDotNet.Info
{
    public class UsbDeviceInfo
    {
        public UsbDeviceInfo()
        {
            Descriptor = new UsbDeviceDescriptor();
        }

        public UsbDeviceDescriptor Descriptor { get; private set; }

        public string ProductString { get; set; }
    }
}
