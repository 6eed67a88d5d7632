// Stand-in for LibUsbDotNet.Main.ReadEndpointID (LibUsbDotNet is not served): IN endpoint addresses.
namespace LibUsbDotNet.Main
{
    public enum ReadEndpointID : byte
    {
        Ep01 = 0x81
    }
}
