// Stand-in for LibUsbDotNet.IUsbDevice (LibUsbDotNet is not served): a USB device opened by a driver.
namespace LibUsbDotNet
{
    public interface IUsbDevice
    {
        bool Close();
    }
}
