// Stand-in for LibUsbDotNet.Main.ErrorCode (LibUsbDotNet is not served): the result codes of USB transfers.
namespace LibUsbDotNet.Main
{
    public enum ErrorCode
    {
        None = 0,
        Success = 0,
        Ok = 0,
        GeneralFailure = -1,
        IoFailed = -2,
        DeviceNotOpen = -3
    }
}
