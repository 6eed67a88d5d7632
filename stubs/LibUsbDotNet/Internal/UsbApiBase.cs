// Stand-in for LibUsbDotNet.Internal.UsbApiBase (LibUsbDotNet is not served). The program imports this namespace and
// calls nothing in it; the class gives the namespace its place in the assembly.
namespace LibUsbDotNet.Internal
{
    public abstract class UsbApiBase
    {
    }
}
