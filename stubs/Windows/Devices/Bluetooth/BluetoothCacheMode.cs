// Stand-in for Windows.Devices.Bluetooth.BluetoothCacheMode (Windows Runtime).
namespace Windows.Devices.Bluetooth
{
    public enum BluetoothCacheMode
    {
        Cached = 0,
        Uncached = 1
    }
}
