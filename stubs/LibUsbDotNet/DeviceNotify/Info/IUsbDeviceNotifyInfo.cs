// Stand-in for LibUsbDotNet.DeviceNotify.Info.IUsbDeviceNotifyInfo (LibUsbDotNet is not served): the device a
// notification is about.
namespace LibUsbDotNet.DeviceNotify.Info
{
    public interface IUsbDeviceNotifyInfo
    {
        int IdVendor { get; }

        int IdProduct { get; }

        string Name { get; }
    }
}
