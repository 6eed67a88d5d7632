// Stand-in for Windows.Devices.Bluetooth.Advertisement.BluetoothLEAdvertisementWatcherStatus (Windows Runtime).
namespace Windows.Devices.Bluetooth.Advertisement
{
    public enum BluetoothLEAdvertisementWatcherStatus
    {
        Created = 0,
        Started = 1,
        Stopping = 2,
        Stopped = 3,
        Aborted = 4
    }
}
