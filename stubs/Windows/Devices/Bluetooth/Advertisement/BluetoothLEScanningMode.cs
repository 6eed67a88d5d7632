// Stand-in for Windows.Devices.Bluetooth.Advertisement.BluetoothLEScanningMode (Windows Runtime).
namespace Windows.Devices.Bluetooth.Advertisement
{
    public enum BluetoothLEScanningMode
    {
        Passive = 0,
        Active = 1
    }
}
