// Stand-in for LibUsbDotNet.Main.WriteEndpointID (LibUsbDotNet is not served): OUT endpoint addresses.
namespace LibUsbDotNet.Main
{
    public enum WriteEndpointID : byte
    {
        Ep01 = 0x01
    }
}
