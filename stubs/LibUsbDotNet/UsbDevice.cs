// Stand-in for LibUsbDotNet.UsbDevice (LibUsbDotNet is not served): base of the opened USB devices.
namespace LibUsbDotNet
{
    public abstract class UsbDevice : IUsbDevice
    {
        public abstract bool Close();
    }
}
