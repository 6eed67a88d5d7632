// Stand-in for LibUsbDotNet.LudnMonoLibUsb.MonoUsbDevice (LibUsbDotNet is not served). The program imports this
// namespace and calls nothing in it; the class gives the namespace its place in the assembly.
namespace LibUsbDotNet.LudnMonoLibUsb
{
    public class MonoUsbDevice : UsbDevice
    {
        public override bool Close()
        {
            return true;
        }
    }
}
