// Stand-in for LibUsbDotNet.Info.UsbDeviceDescriptor (LibUsbDotNet is not served): the device descriptor fields read.
namespace LibUsbDotNet.Info
{
    public class UsbDeviceDescriptor
    {
        public byte MaxPacketSize0 { get; set; }
    }
}
