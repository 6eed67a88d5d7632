// Stand-in for Windows.Devices.Bluetooth.BluetoothAddressType (Windows Runtime).
namespace Windows.Devices.Bluetooth
{
    public enum BluetoothAddressType
    {
        Public = 0,
        Random = 1,
        Unspecified = 2
    }
}
