// Stand-in for LibUsbDotNet.LibUsb.LibUsbDevice (LibUsbDotNet is not served). The program imports this namespace and
// calls nothing in it; the class gives the namespace its place in the assembly.
namespace LibUsbDotNet.LibUsb
{
    public class LibUsbDevice : UsbDevice
    {
        public override bool Close()
        {
            return true;
        }
    }
}
